/*
 * Mirrors a Folder tree as a tree of view models, building one child view model per subfolder and
 * bookmark, recursively. ReloadChildren reconciles that tree with fresh Folder data: it flags
 * entries that have gone as removed and inserts new ones in name order. It then raises change
 * notifications down the whole subtree. ApplyFilter stores the filter text in a field that
 * SetVisibility reads, then sets visibility bottom-up, so a folder shows only while some child is
 * visible.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Bookmarks.NET.Data;
using System.Diagnostics;

namespace Bookmarks.NET.ViewModel
{
	public class FolderViewModel : TreeViewItemViewModel
	{
		Folder _folder;
		private string _iconPath;
		private string filter = string.Empty;

		/// <summary>
		/// Children are built eagerly, so no dummy child is added for lazy loading. Only a folder
		/// with a null parentFolder gets an icon, chosen by its name.
		/// </summary>
		public FolderViewModel(Folder folder, FolderViewModel parentFolder) : base(null, false)
		{
			_folder = folder;
			if (parentFolder == null)
			{
				if (folder.FolderName == "Favorites")
					IconPath = "/BookMarks.NET;component/Images/Favs-icon.png";
				else if (folder.FolderName == "Links")
					IconPath = "/BookMarks.NET;component/Images/link-16.png";
				else if (folder.FolderName == "Bookmarks")
					IconPath = "/BookMarks.NET;component/Images/folder_16.png";
			}

			// Subfolders are added before bookmarks, so folders come first in Children;
			// GetFolderIndex depends on that order.
			if (_folder.Folders != null)
				_folder.Folders.ForEach(f => Children.Add(new FolderViewModel(f, this)));

			if (_folder.Bookmarks != null)
				_folder.Bookmarks.ForEach(b => Children.Add(new BookmarkViewModel(b, this)));
		}

		public string IconPath
		{
			get { return _iconPath; }
			set { _iconPath = value; }
		}

		public void ReloadChildren(Folder folder)
		{
			// Synchronize removes matched entries from the lists inside folder, so the Folder
			// passed in is changed by this call.
			Synchronize(this, folder);
			RaiseChildrenChanged(this, "Children");
		}

		/// <summary>
		/// In the first pass each existing child is matched by folder name, or by bookmark full
		/// name plus URI. A match is taken out of the incoming lists so that afterwards they hold
		/// only new entries. A child with no match is flagged IsRemoved but stays in Children,
		/// where IsVisible then reports false.
		/// </summary>
		private void Synchronize(FolderViewModel model, Folder folder)
		{
			foreach (TreeViewItemViewModel item in model.Children)
			{
				Folder f;
				if (item is FolderViewModel)
				{
					// Find the corresponding item in the list:
					f = folder.Folders == null ? null : folder.Folders.Find(b => b.FolderName == ((FolderViewModel)item).FolderName);
					// Synchonize: 
					if (f != null && !item.IsRemoved)
					{
						Synchronize((FolderViewModel)item, f);
						folder.Folders.Remove(f);
					}
					// A child already flagged removed stays flagged even when matched, and its
					// data stays in the list, so the second pass inserts a fresh view model for
					// it.
					if (f == null) item.IsRemoved = true;
				}
				else
				{
					Bookmark b = folder.Bookmarks == null ? null : folder.Bookmarks.Find(
						bm => bm.FullName == ((BookmarkViewModel)item).FullName && bm.URI == ((BookmarkViewModel)item).URI);
					// Synchonize: 
					if (b != null && !item.IsRemoved)
						folder.Bookmarks.Remove(b);
					if (b == null)
						item.IsRemoved = true;
				}
			}

			// Check if we need to insert add folders or bookmarks
			if (folder.Folders != null)
			{
				// Anything still in the lists has no live counterpart, so a new view model is
				// inserted at its sorted position.
				foreach (Folder f in folder.Folders)
				{
					FolderViewModel m = null;
					foreach (TreeViewItemViewModel item in model.Children)
					{
						if (item is FolderViewModel && ((FolderViewModel)item).FolderName == f.FolderName && !((FolderViewModel)item).IsRemoved)
						{
							m = (FolderViewModel)item;
							break;
						}
					}
					if (m == null)
						model.Children.Insert(GetFolderIndex(model.Children, f.FolderName), new FolderViewModel(f, model));
				}
			}

			if (folder.Bookmarks != null)
			{
				foreach (Bookmark bookmark in folder.Bookmarks)
				{
					BookmarkViewModel m = null;
					foreach (TreeViewItemViewModel item in model.Children)
					{
						if (item is BookmarkViewModel && ((BookmarkViewModel)item).URI == bookmark.URI && ((BookmarkViewModel)item).FullName == bookmark.FullName && !((BookmarkViewModel)item).IsRemoved)
						{
							m = (BookmarkViewModel)item;
							break;
						}
					}
					if (m == null)
					{
						m = new BookmarkViewModel(bookmark, model);
						model.Children.Insert(GetBookmarkIndex(model.Children, m.BookmarkName), m);
					}
				}
			}
		}

		/// <summary>
		/// Counts only folder children, returning the position of the first folder whose name sorts
		/// after name. Because folders precede bookmarks, this is also the index in items. Example:
		/// folders A, C and bookmark x, inserting B gives 1.
		/// </summary>
		private int GetFolderIndex(ObservableCollection<TreeViewItemViewModel> items, string name)
		{
			int i = 0;
			foreach (TreeViewItemViewModel item in items)
			{
				if (item is FolderViewModel)
				{
					if (string.Compare(((FolderViewModel)item).FolderName, name) > 0)
						return i;
					i++;
				}
			}
			return i;
		}

		/// <summary>
		/// Non-bookmark items are all counted as preceding, so bookmarks land after every folder.
		/// Example: folders A, C then bookmark m; inserting k gives 2, before m, and inserting z
		/// gives 3.
		/// </summary>
		private int GetBookmarkIndex(ObservableCollection<TreeViewItemViewModel> items, string name)
		{
			int i = 0;
			foreach (TreeViewItemViewModel item in items)
			{
				if (item is BookmarkViewModel)
				{
					if (string.Compare(((BookmarkViewModel)item).BookmarkName, name) > 0)
						return i;
					i++;
				}
				else
				{
					i++;
				}
			}
			return i;
		}

		/// <summary>
		/// Appends every bookmark in folder and all its nested folders as direct children of this
		/// view model, flattening the hierarchy.
		/// </summary>
		private void AddBookmarks(Folder folder)
		{
			if (folder.Bookmarks != null)
				folder.Bookmarks.ForEach(b => Children.Add(new BookmarkViewModel(b, this)));
			if (folder.Folders != null)
				foreach (Folder f in folder.Folders)
					AddBookmarks(f);
		}

		public string FolderName
		{
			get { return _folder.FolderName; }
		}

		public void ApplyFilter(string filter)
		{
			this.filter = filter;
			// An empty filter makes every bookmark visible, via the IsNullOrEmpty test below.
			Debug.Assert(filter != null);
			SetVisibility(this);
			RaiseChildrenChanged(this, "Children");
			RaiseChildrenChanged(this, "IsSelected");
		}

		private void SetVisibility(FolderViewModel folder)
		{
			foreach (TreeViewItemViewModel item in folder.Children)
			{
				// Case-insensitive substring match against the name or the URI; filter "doc" shows
				// a bookmark named "Docs".
				if (item is BookmarkViewModel)
					item.IsVisible = ((BookmarkViewModel)item).BookmarkName.ToLower().Contains(filter.ToLower())
						|| ((BookmarkViewModel)item).URI.ToLower().Contains(filter.ToLower()) || string.IsNullOrEmpty(filter);
				else if (item is FolderViewModel)
				{
					// Children are evaluated first so the folder's visibility can depend on them;
					// removed children count as hidden.
					SetVisibility(item as FolderViewModel);
					item.IsVisible = item.Children.Where(c => c.IsVisible).Count() > 0;
				}
			}
		}

		/// <summary>
		/// Raises the property on item and on every descendant, iterating a ToList copy of
		/// Children.
		/// </summary>
		private void RaiseChildrenChanged(TreeViewItemViewModel item, string property)
		{
			item.OnPropertyChanged(property);
			item.Children.ToList().ForEach(b => RaiseChildrenChanged(b, property));
		}

		/// <summary>
		/// Returns the collection of ChildNodes of this node.
		/// </summary>
		public override ObservableCollection<TreeViewItemViewModel> Children
		{
			get { return _children; }
		}

		/// <summary>
		/// Adds each bookmark in the subtree whose name contains the filter, ignoring case, and
		/// removes any that no longer match; the Contains checks prevent duplicates.
		/// </summary>
		private void FilterBookmarks(ObservableCollection<TreeViewItemViewModel> bookmarks, FolderViewModel folder)
		{
			foreach (TreeViewItemViewModel item in folder._children)
			{
				if (item is BookmarkViewModel)
				{
					if (((BookmarkViewModel)item).BookmarkName.ToLower().Contains(filter.ToLower()))
					{
						if (!bookmarks.Contains(item))
							bookmarks.Add(item);
					}
					else
					{
						if (bookmarks.Contains(item))
							bookmarks.Remove(item);
					}
				}
				else if (item is FolderViewModel)
				{
					FilterBookmarks(bookmarks, (FolderViewModel)item);
				}
			}
		}
	}
}
