/*
 * Holds the proxy-related settings and turns them into an IKeyResolver. Load fills the
 * attribute-tagged fields from the binder's "Proxy" section and only then builds the resolver from
 * Mode, so the resolver matches the loaded values. Save writes the fields back and leaves the
 * resolver as it is.
 */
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

		private IKeyResolver _Proxy ;

		public IKeyResolver Proxy
		{
			get { return _Proxy ; }
		}

		public ProxySettings()		
		{
			// Keeps Proxy non-null before Load is called.
			_Proxy = new NoProxy();
		}

		public void Load( SettingsBinder binder, FileInfo file )
		{
			binder.LoadObject( this, "Proxy" ) ;

			CreateProxyObject( file );
		}

		public void Save( SettingsBinder binder )
		{
			binder.SaveObject( this, "Proxy" );
		}		

		private void CreateProxyObject( FileInfo file )
		{
			// A Mode value with no case here leaves the previous resolver in place.
			switch( Mode )
			{
				case ImageFormat.None:
					_Proxy = new NoProxy();
					return;

				case ImageFormat.Open:
					try
					{
						_Proxy = new HostProxy( Host );
					}
					catch( IndexOutOfRangeException )
					{
						// If HostProxy throws IndexOutOfRangeException for this Host, the resolver
						// falls back to no proxy.
						_Proxy = new NoProxy();
					}
					break ;

				case ImageFormat.List:
					// file must be non-null here. Its full path and ConnectFrequency are passed to
					// FileProxy.
					_Proxy = new FileProxy( file.FullName, ConnectFrequency );
					break;
			}
		}
	}

}
