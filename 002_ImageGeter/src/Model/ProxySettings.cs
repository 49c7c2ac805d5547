using System ;
using System.IO ;
using System.Security.Cryptography ;
using System.Collections.Generic;
using Binding ;
using Transfer;

// プロキシ設定
namespace Model
{
	internal class ProxySettings
	{
		[SettingAttribute( "ProxyHost" )]
		public string Host = "" ;

		[SettingAttribute( "ProxyConnectFrequency" )]
		public int ConnectFrequency = 100 ;

		[SettingAttribute( "ProxySelect" )]
		public ImageFormat Mode = ImageFormat.None ;

		private IKeyResolver _Service ;

		public IKeyResolver Proxy
		{
			get { return _Service ; }
		}

		public ProxySettings()		
		{
			_Service = new NoProxy();
		}

		public void Save( SettingsBinder fw, FileInfo file )
		{
			fw.LoadObject( this, "Proxy" ) ;

			CreateProxyObject( file );
		}

		public void Save( SettingsBinder fw )
		{
			fw.SaveObject( this, "Proxy" );
		}		

		private void CreateProxyObject( FileInfo file )
		{
			switch( Mode )
			{
				case ImageFormat.None:
					_Service = new NoProxy();
					return;

				case ImageFormat.Open:
					try
					{
						_Service = new HostProxy( Host );
					}
					catch( IndexOutOfRangeException )
					{
						_Service = new NoProxy();
					}
					break ;

				case ImageFormat.List:
					_Service = new FileProxy( file.FullName, ConnectFrequency );
					break;
			}
		}
	}

}
