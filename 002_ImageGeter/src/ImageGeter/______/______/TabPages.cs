// ========== ========== ========== ========== ==========

using System.Collections.Generic;
using System.Windows.Forms;
namespace Scheduling
{
	class RequestQueue
	{
		public void RemoveRequest(AuthorizationInfo rp)
		{
			TabPageDatas.Remove(rp);
		}

		List<AuthorizationInfo> TabPageDatas = new List<AuthorizationInfo>();

	}
}

// ========== ========== ========== ========== ==========
