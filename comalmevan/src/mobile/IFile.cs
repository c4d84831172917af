using System;
using System.IO;

namespace com.almevan.mobile
{
	/// <summary>
	/// A file or directory; Factory.getInstance with Types.IFile_t gives a FileWrapper.
	/// </summary>
	public interface IFile
	{
		bool exists();
		bool delete();
		bool canRead();
		long length();
		/// <summary>
		/// Last write time in milliseconds since the epoch; 0 for a missing file.
		/// </summary>
		long modTime();
		String getAbsolutePath();
		String getBasename();
		IFile[] getFilesInDirectory(IRegularExpression basenameRegExp);
		FileStream getInputStream();
	}
}
