/*
 * Finds and instantiates plugin types for T from DLL files in one folder, either on demand through
 * LoadPlugins or, while AutoLoad is on, as new DLLs are created there. Both paths go through
 * LoadAssembly, which builds a Plugin<T> for each exported type that carries PluginAttribute and
 * is assignable to T. Both record a file's path in loadedFiles only once it yields plugins, and
 * they skip paths already recorded.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Branetor.Common
{
	public class PluginManager<T>
	{
		private string pluginBasePath;
		/// <summary>
		/// Holds the full paths that produced at least one plugin; a file yielding none stays out
		/// and is tried again on the next scan.
		/// </summary>
		private List<string> loadedFiles;
		private FileSystemWatcher watcher;

		public PluginManager()
		{
			loadedFiles = new List<string>();
			this.Plugins = new List<Plugin<T>>();
			// The default folder is "Plugins" under the application's base directory.
			this.PluginBasePath = Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "Plugins" );
			this.AutoLoad = false;
		}
		
		public List<Plugin<T>> Plugins
		{
			get;
			protected set;
		}

		public string PluginBasePath
		{
			get
			{
				return pluginBasePath;
			}
			set
			{
				pluginBasePath = value;
				if( watcher != null )
				{
					watcher.Path = pluginBasePath;
				}
			}
		}

		public bool AutoLoad
		{
			get
			{
				// AutoLoad is on exactly when a watcher object exists, so the getter needs no
				// separate flag.
				return watcher != null;
			}
			set
			{
				if( value )
				{
					loadFileSystemWatcher();
				}
				else
				{
					unloadFileSystemWatcher();
				}
			}
		}

		private void loadFileSystemWatcher()
		{
			// Dropping any current watcher first keeps two watchers from both handling one new
			// file.
			unloadFileSystemWatcher();
			watcher = new FileSystemWatcher( pluginBasePath );
			watcher.IncludeSubdirectories = false;
			watcher.Filter = "*.dll";
			watcher.Created += PluginFileCreated;
			watcher.EnableRaisingEvents = true;
		}

		private void unloadFileSystemWatcher()
		{
			if( watcher != null )
			{
				watcher.EnableRaisingEvents = false;
				watcher.Created -= PluginFileCreated;
				watcher = null;
			}
		}

		public void LoadPlugins()
		{
			if( Directory.Exists( PluginBasePath ) )
			{
				// load new plugin files
				string[] files = Directory.GetFiles( PluginBasePath, "*.dll", SearchOption.TopDirectoryOnly );
				foreach( string path in files )
				{
					if( !loadedFiles.Contains( path ) )
					{
						try
						{
							List<Plugin<T>> result = LoadAssembly( path );
							if( result != null && result.Count > 0 )
							{
								this.Plugins.AddRange( result );
								loadedFiles.Add( path );
							}
						}
						catch( Exception )
						{
						}
					}
				}
			}
		}

		protected List<Plugin<T>> LoadAssembly( string path )
		{
			List<Plugin<T>> result = new List<Plugin<T>>();
			Assembly assembly = Assembly.LoadFile( path );
			Type[] exported = assembly.GetExportedTypes();
			foreach( Type type in exported )
			{
				PluginAttribute attribute = null;
				// Because inherit is false, only attributes declared on the type itself count.
				object[] attributes = type.GetCustomAttributes( typeof( PluginAttribute ), false );
				if( attributes != null && attributes.Length > 0 )
				{
					foreach( object attr in attributes )
					{
						if( attr is PluginAttribute )
						{
							attribute = attr as PluginAttribute;
							break;
						}
					}
				}

				// Activator.CreateInstance needs a public parameterless constructor; if it throws,
				// the caller's catch drops the whole file, including plugins already built from
				// it.
				if( attribute != null && typeof( T ).IsAssignableFrom( type ) )
				{
					Plugin<T> plugin = new Plugin<T>();
					plugin.Item = (T)Activator.CreateInstance( type );
					plugin.Name = attribute.Name;
					plugin.Description = attribute.Description;
					plugin.Filename = path;

					result.Add( plugin );
				}
			}

			return result;
		}

		/// <summary>
		/// Runs on the watcher's thread, only for DLLs created directly in the folder, not in
		/// subfolders.
		/// </summary>
		protected virtual void PluginFileCreated( object sender, FileSystemEventArgs e )
		{
			if( !loadedFiles.Contains( e.FullPath ) )
			{
				// As in LoadPlugins, a file that throws, for example one still being copied, is
				// skipped, since an error here would end the process from the watcher's thread.
				try
				{
					List<Plugin<T>> plugins = LoadAssembly( e.FullPath );
					this.Plugins.AddRange( plugins );
					if( plugins.Count > 0 )
					{
						loadedFiles.Add( e.FullPath );
					}
				}
				catch( Exception )
				{
				}
			}
		}
	}
}
