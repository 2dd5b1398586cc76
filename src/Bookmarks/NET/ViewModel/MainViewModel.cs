/*
 * Holds one FolderViewModel per root Folder and routes reloads and filter changes to the matching
 * roots.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using Bookmarks.NET.Data;

namespace Bookmarks.NET.ViewModel
{
	public class MainViewModel : System.ComponentModel.INotifyPropertyChanged
	{
		private readonly List<FolderViewModel> _folders;

		public MainViewModel(Folder[] folders, bool onlyBookmarks)
		{
			_folders = new List<FolderViewModel>(folders.Select(folder => new FolderViewModel(folder, null)).ToList());
		}

		public void Reload(Folder folder)
		{
			// Roots are matched by folder name; only the first match is reloaded, and data whose
			// name matches no root is ignored.
			FolderViewModel m = _folders.Where(b => b.FolderName == folder.FolderName).FirstOrDefault();
			if (m != null)
				m.ReloadChildren(folder);
		}

		public void ApplyFilter(string filter)
		{
			// Each root applies the filter to its own subtree and raises its own notifications.
			Folders.ToList().ForEach(b => b.ApplyFilter(filter));
		}

		public List<FolderViewModel> Folders
		{
			get { return _folders; }
		}

		#region INotifyPropertyChanged Members
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		public virtual void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
		}
		#endregion INotifyPropertyChanged Members
	}
}
