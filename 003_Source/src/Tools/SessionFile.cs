/*
 * Plain holder for a session's user name, user directory and full file path; the three strings are
 * set independently, so FullFileName is not derived from the other two.
 */
using Engine;
using Engine.ObjectSystem;
using GartaLix.ObjectSystem.BasicComponents;
using GartaLix.ObjectSystem.Tools;

namespace GartaLix.ObjectSystem.Tools
{
	internal class SessionFile
	{
		string name_ = "";                              // User name.
		string dirName_ = "";                           // User directory, c:\USERS\Dir
		string fullFileName_ = "";                      // Concatenated name and directory, c:\USERS\Dir\Name.LKV

		public string Name
		{
			get { return name_; }
			set { name_ = value; }
		}

		public string DirName
		{
			get { return dirName_; }
			set { dirName_ = value; }
		}

		public string FullFileName
		{
			get { return fullFileName_; }
			set { fullFileName_ = value; }
		}

	}
}
