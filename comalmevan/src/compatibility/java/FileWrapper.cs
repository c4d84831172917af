/*
 * Wraps a System.IO.FileInfo behind the IFile and IWrapper interfaces. A wrapper is built from a
 * FileInfo, a path, or a directory plus file name, and setWrappedObject can point it elsewhere
 * later. Every query reads the one fileInfo field, and directory listing filters basenames through
 * an IRegularExpression and returns new wrappers.
 */
namespace com.almevan.compatibility.java
{
	using System;
    using System.Collections.Generic;
    using System.IO;
    using com.almevan.mobile;
	using com.almevan.mobile.dotNet;

	public class FileWrapper : IFile, IWrapper
	{
		/// <summary>
		/// Accepts a path string, or a string array holding a path or a directory and file name.
		/// Any other type, including null, and arrays of other lengths throw
		/// IllegalArgumentException.
		/// </summary>
		public static FileWrapper getInstance(object args)
		{
			FileWrapper fileWrapper = null;
			if (args is string)
			{
				fileWrapper = new FileWrapper((string) args);
			}
			else if (args is string[])
			{
				string[] paths = (string[]) args;
				switch (paths.Length)
				{
				case 1:
					fileWrapper = new FileWrapper(paths[0]);
					break;
				case 2:
					fileWrapper = new FileWrapper(paths[0], paths[1]);
					break;
				default:
					throw new IllegalArgumentException("args.Length is not 1 or 2");
				}
			}
			else
			{
				throw new IllegalArgumentException("args is not a String or String[]");
			}
			return fileWrapper;
		}

		/// <summary>
		/// Null after the parameterless constructor. In that case length, modTime, isDirectory,
		/// getFilesInDirectory and getInputStream return 0, false or null.
		/// </summary>
		private FileInfo fileInfo;

		public FileWrapper()
		{
			this.fileInfo = null;
		}

		public FileWrapper(FileInfo _fileInfo)
		{
			fileInfo = _fileInfo;
		}

		public FileWrapper(string filepath)
		{
			fileInfo = new FileInfo(filepath);
		}

		public FileWrapper(string dirpath, string filename)
		{
			// Path.Combine inserts the platform separator, e.g. ("logs", "a.txt") gives logs\a.txt
			// on Windows, and a rooted filename replaces dirpath.
			fileInfo = new FileInfo(System.IO.Path.Combine(dirpath, filename));
		}

		public FileWrapper(string[] args)
		{
			createFromStringArray(args);
		}

		/// <summary>
		/// Shared by the string[] constructor and setWrappedObject, so both take the same one- or
		/// two-element forms.
		/// </summary>
		private void createFromStringArray(string[] args)
		{
			switch (args.Length)
			{
			case 1:
				fileInfo = new FileInfo(args[0]);
				break;
			case 2:
				fileInfo = new FileInfo(System.IO.Path.Combine(args[0], args[1]));
				break;
			default:
				throw new IllegalArgumentException("args.Length is not 1 or 2");
			}
		}

		public object getWrappedObject()
		{
			return fileInfo;
		}

		public void setWrappedObject(object objectToWrap)
		{
			if (objectToWrap is FileInfo)
			{
				fileInfo = (FileInfo) objectToWrap;
			}
			else if (objectToWrap is string)
			{
				fileInfo = new FileInfo((string) objectToWrap);
			}
			else if (objectToWrap is string[])
			{
				createFromStringArray((string[]) objectToWrap);
			}
			else
			{
				throw new IllegalArgumentException("objectToWrap is an unsupported type: " + objectToWrap.GetType());
			}
		}

		public bool delete()
		{
			if (fileInfo.Exists)
			{
				fileInfo.Delete();
				// FileInfo caches its state, so without Refresh the Exists check below would still
				// see the deleted file.
				fileInfo.Refresh();
			}
			// True whenever the file is absent afterwards, including when it never existed.
			return !fileInfo.Exists;
		}

		public bool exists()
		{
			return fileInfo.Exists;
		}

		public static bool exists(string filepath)
		{
			return new FileInfo(filepath).Exists;
		}

		public long length()
		{
			if (fileInfo == null)
			{
				return 0;
			}
			return fileInfo.Length;
		}

		public string getBasename() 
		{
			return fileInfo.Name;
		}

		public string getAbsolutePath()
		{
			return fileInfo.FullName;
		}

		public string getAbsolutePath(bool bWithTrailingSeparatorIfDir)
		{
			string filePath = fileInfo.FullName.trim();
			// Only directories get the separator: C:\data becomes C:\data\ when the flag is true,
			// and a path already ending in one is left as is.
			if ((fileInfo.Attributes & System.IO.FileAttributes.Directory) != 0)
			{
				if ((bWithTrailingSeparatorIfDir == true) && (filePath.charAt(filePath.Length - 1) != System.IO.Path.DirectorySeparatorChar))
				{
					filePath = filePath + System.IO.Path.DirectorySeparatorChar;
				}
			}
			return filePath;
		}

		public char getDirectorySeparatorChar()
		{
			return System.IO.Path.DirectorySeparatorChar;
		}

        public bool canRead()
		{
			return true;
		}

        public bool canWrite()
		{
			return true;
		}

		public long modTime()
		{
			long modTime = 0;
			if ((fileInfo != null) && fileInfo.Exists)
			{
				modTime = new Date(fileInfo.LastWriteTime).getTime();
			}
			return modTime;
		}

		public bool isDirectory()
		{
			bool fileInfoIsDirectory = false;
			if (fileInfo != null)
			{
				// FileInfo.Exists is false for directories, so the path is re-read as a
				// DirectoryInfo.
				DirectoryInfo fileInfoAsDirectory = new DirectoryInfo(fileInfo.FullName);
				fileInfoIsDirectory = fileInfoAsDirectory.Exists;
			}
			return fileInfoIsDirectory;
		}

		/// <summary>
		/// Null when nothing is wrapped, the path is no existing directory, or it holds no files.
		/// An empty array when files exist but none match. Subdirectories are not listed.
		/// </summary>
		public IFile[] getFilesInDirectory(IRegularExpression basenameRegExp)
		{
    			IFile[] filesWhichMatch = null;
			if (fileInfo != null)
			{
				DirectoryInfo fileInfoAsDirectory = new DirectoryInfo(fileInfo.FullName);
				if (fileInfoAsDirectory.Exists)
				{
					FileInfo[] filesInDirectory = fileInfoAsDirectory.GetFiles();
					if ((filesInDirectory != null) && (filesInDirectory.Length > 0))
					{
						List<FileWrapper> filesMatching = new List<FileWrapper>();
						for (int i = 0; i < filesInDirectory.Length; ++i)
						{
							if (basenameRegExp.match(filesInDirectory[i].Name) != null)
							{
								filesMatching.Add(new FileWrapper(filesInDirectory[i]));			
							}
						}
						filesWhichMatch = filesMatching.ToArray();
					}
				}
			}
			return filesWhichMatch;
		}

		public FileStream getInputStream()
		{
			if (fileInfo == null)
			{
				return null;
			}
			// The caller owns the returned stream and must dispose of it.
			return fileInfo.OpenRead();
		}
	}
}
