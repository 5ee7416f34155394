// Stand-in for the XNA Framework 3.1 ContentManager. Names resolve against the program's folder:
// List<string> and Dictionary<string,string> are read from NAME.xml in XNA's XML content format;
// art (Texture2D, Texture3D, Model, Effect) is a blank placeholder made in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
	public class ContentLoadException : Exception
	{
		public ContentLoadException( string message, Exception innerException ) : base( message, innerException ) { }
	}

	public class ContentManager : IDisposable
	{
		public ContentManager( IServiceProvider serviceProvider ) { RootDirectory = ""; }

		public string RootDirectory { get; set; }

		/// <summary>
		/// Each call makes a new object here, unlike XNA, which caches loaded assets and returns
		/// the same instance for a repeated name.
		/// </summary>
		public T Load<T>( string assetName )
		{
			object asset;
			if( typeof( T ) == typeof( Texture2D ) ) asset = new Texture2D( 1024, 1024 );
			else if( typeof( T ) == typeof( Texture3D ) ) asset = new Texture3D();
			else if( typeof( T ) == typeof( Model ) ) asset = new Model();
			else if( typeof( T ) == typeof( Effect ) ) asset = new Effect();
			else asset = LoadXml( assetName, typeof( T ) );
			return (T)asset;
		}

		object LoadXml( string assetName, Type type )
		{
			XElement root;
			try {
				root = XElement.Load( Path.Combine( AppContext.BaseDirectory, RootDirectory, assetName + ".xml" ) );
			}
			catch( Exception exception ) {
				throw new ContentLoadException( "Error loading \"" + assetName + "\".", exception );
			}
			IEnumerable<XElement> items = root.Element( "Asset" ).Elements( "Item" );
			if( type == typeof( List<string> ) ) {
				List<string> list = new List<string>();
				foreach( XElement item in items ) list.Add( item.Value );
				return list;
			}
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			foreach( XElement item in items ) dictionary.Add( item.Element( "Key" ).Value, item.Element( "Value" ).Value );
			return dictionary;
		}

		/// <summary>
		/// Disposing frees nothing here, unlike XNA, which unloads its assets.
		/// </summary>
		public void Dispose() { }
	}
}
