/*
 * Wraps file system access behind IFileProvider: existence checks, directory creation, deletion,
 * cleanup of old files, and reading and writing text or objects as JSON with Newtonsoft.Json.
 * Object reads go through ReadAsString and object writes through WriteTexts, so they share the
 * same file and folder checks.
 */
using Newtonsoft.Json;
using ValbeVan.Desktop.Common;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using ValbeVan.Common.Desktop.Abstractions;

namespace ValbeVan
{
	/// <summary>
	/// Methods to create, delete or update files to the File system.
	/// </summary>
	public class FileProvider : IFileProvider
	{
		public void ClearFileInFolder( string path )
		{
			// Deletes only the top-level files in the folder that were created more than one day
			// before now; subfolders are not visited.
			Directory.GetFiles( path )
					.Select( f => new FileInfo( f ) )
					.Where( f => f.CreationTime < DateTime.Now.AddDays( -1 ) )
					.ToList()
					.ForEach( f =>
					{
						f.Delete();
					} );
		}

		public void CreateDirectory( string path )
		{
			if ( DirectoryExists( path ) )
			{
				return;
			}

			Directory.CreateDirectory( path ?? "" );
		}

		public void DeleteFile( string filename )
		{
			if ( !File.Exists( filename ) )
			{
				return;
			}

			File.Delete( filename );
		}

		public bool DirectoryExists( string path )
		{
			return Directory.Exists( path );
		}

		public bool FileExists( string filename )
		{
			return File.Exists( filename );
		}

		public T Read<T>( string filename )
		{
			return JsonConvert.DeserializeObject<T>( ReadAsString( filename ) );
		}

		public T ReadWithRetry<T>( string filename, int maxRetries = 3, int delayMs = 500 )
		{
			// With the default maxRetries of 3, an IOException on attempts 1 and 2 sleeps delayMs
			// and retries, and the one on attempt 3 is rethrown. A missing file is also retried,
			// since FileNotFoundException is an IOException.
			for ( var attempt = 1; ; attempt++ )
			{
				try
				{
					return Read<T>( filename );
				}
				catch ( IOException ) when ( attempt < maxRetries )
				{
					Thread.Sleep( delayMs );
				}
			}
		}

		public string ReadAsString( string filename )
		{
			if ( !File.Exists( filename ) )
			{
				throw new FileNotFoundException( "The file: " + filename + " does not exist" );
			}

			using ( StreamReader sr = new StreamReader( filename ) )
			{
				return sr.ReadToEnd();
			}
		}

		public void WriteObject<T>( string folder, string filename, bool append, T content )
		{
			WriteTexts( folder, filename, append, JsonConvert.SerializeObject( content ) );
		}

		public void WriteObject<T>( string fullFilename, bool append, T content )
		{
			WriteTexts( fullFilename, append, JsonConvert.SerializeObject( content ) );
		}

		public void WriteTexts( string folder, string filename, bool append, params string[] texts )
		{
			// The folder is not created here; call CreateDirectory first.
			if ( !Directory.Exists( folder ) )
			{
				throw new FileNotFoundException( "The folder: " + folder + " does not exist" );
			}

			WriteTexts( Path.Combine( folder, filename ), append, texts );
		}

		public void WriteTexts( string fullFilename, bool append, params string[] texts )
		{
			// Checked before the stream is opened, so an empty call neither creates nor truncates
			// the file.
			if ( texts.Length == 0 )
			{
				throw new ArgumentException( "No texts to write" );
			}

			// With append false an existing file is overwritten; each text is written on its own
			// line.
			using ( StreamWriter sw = new StreamWriter( fullFilename, append ) )
			{
				texts.ToList().ForEach( log =>
				{
					sw.WriteLine( log );
				} );
			}
		}
	}
}
