namespace ValbeVan.Common.Desktop.Abstractions
{
	/// <summary>
	/// Local file contract. The two Write overloads differ only in taking a folder and name or one
	/// full path; append picks between adding to and replacing content.
	/// </summary>
	public interface IFileProvider
	{
		#region Methods

		void ClearFileInFolder(string path);

		void CreateDirectory(string path);

		void DeleteFile(string filename);

		bool DirectoryExists(string path);

		bool FileExists(string filename);
		T Read<T>(string filename);
		string ReadAsString(string filename);

		/// <summary>
		/// Read a file with retry attempts
		/// </summary>
		/// <param name="filename">The full path to the file.</param>
		/// <param name="maxRetries">The total number of attempts to try again.</param>
		/// <param name="delayMs">The actual time to wait before retrying in milliseconds.</param>
		T ReadWithRetry<T>(string filename, int maxRetries = 3, int delayMs = 500);
		/// <summary>
		/// Generic over the content type, so callers pick what T is written and read back as.
		/// </summary>
		void WriteObject<T>(string folder, string filename, bool append, T content);

		void WriteObject<T>(string fullFilename, bool append, T content);

		void WriteTexts(string folder, string filename, bool append, params string[] texts);
		void WriteTexts(string fullFilename, bool append, params string[] texts);

		#endregion Methods
	}
}
