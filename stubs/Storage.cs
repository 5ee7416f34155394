// Stand-in for XNA Framework 3.1 storage: the storage device is a folder on disk, named by the
// environment variable XNA_STORAGE_ROOT (default: the folder "Storage" beside the program); a
// container is a folder inside it, made when it is opened.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
	public class StorageDevice
	{
		public bool IsConnected { get { return true; } }

		public StorageContainer OpenContainer( string titleName )
		{
			string root = Environment.GetEnvironmentVariable( "XNA_STORAGE_ROOT" );
			if( string.IsNullOrEmpty( root ) ) root = Path.Combine( AppContext.BaseDirectory, "Storage" );
			return new StorageContainer( Directory.CreateDirectory( Path.Combine( root, titleName ) ).FullName );
		}
	}

	public class StorageContainer : IDisposable
	{
		internal StorageContainer( string path ) { Path = path; }
		public string Path { get; private set; }
		public void Dispose() { }
	}
}
