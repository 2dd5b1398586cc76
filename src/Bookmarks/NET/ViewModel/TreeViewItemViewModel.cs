using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Bookmarks.NET.ViewModel
{
	public class TreeViewItemViewModel : System.ComponentModel.INotifyPropertyChanged
	{
		protected readonly ObservableCollection<TreeViewItemViewModel> _children;
		protected readonly ObservableCollection<TreeViewItemViewModel> bookmarks = new ObservableCollection<TreeViewItemViewModel>();
		private readonly TreeViewItemViewModel _parent;

		private bool _isExpanded;
		private bool _isSelected;
		private static readonly TreeViewItemViewModel DummyChild = new TreeViewItemViewModel();
		protected bool isVisible;
		private bool _isRemoved;

		protected TreeViewItemViewModel(TreeViewItemViewModel parent, bool lazyLoadChildren)
		{
			_parent = parent;

			_children = new ObservableCollection<TreeViewItemViewModel>();
			IsVisible = true;
			if (lazyLoadChildren)
				_children.Add(DummyChild);
		}

		private TreeViewItemViewModel()
		{ }

		public virtual ObservableCollection<TreeViewItemViewModel> Children
		{
			get { return _children; }
		}

		private void SortBookmarks(System.Collections.IList o)
		{
			for (int i = o.Count - 1; i >= 0; i--)
			{
				for (int j = 1; j <= i; j++)
				{
					BookmarkViewModel o1 = (BookmarkViewModel)o[j - 1];
					BookmarkViewModel o2 = (BookmarkViewModel)o[j];

					if (o1.BookmarkName.CompareTo(o2.BookmarkName) > 0)
					{
						o.Remove(o1);
						o.Insert(j, o1);
					}
				}
			}
		}

		public bool HasDummyChild
		{
			get { return this.Children.Count == 1 && this.Children[0] == DummyChild; }
		}

		public bool IsExpanded
		{
			get
			{
#if DEBUG
				return true;
#else
                return _isExpanded;
#endif
			}
			set
			{
				if (value != _isExpanded)
				{
					_isExpanded = value;
					this.OnPropertyChanged("IsExpanded");
				}

				if (this._isExpanded && _parent != null)
				{
					_parent.IsExpanded = true;
				}

				if (this.HasDummyChild)
				{
					this.Children.Remove(DummyChild);
					this.LoadChildren();
				}
			}
		}

		public bool IsSelected
		{
			get { return _isSelected; }
			set
			{
				if (value != _isSelected)
				{
					_isSelected = value;
					this.OnPropertyChanged("IsSelected");
				}
			}
		}

		protected virtual void LoadChildren() { }

		public TreeViewItemViewModel Parent
		{
			get { return _parent; }
		}

		#region INotifyPropertyChanged Members
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		public virtual void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
		}

		public virtual bool IsVisible
		{
			get { return !this.IsRemoved && this.isVisible; }
			set { this.isVisible = value; }
		}

		public bool IsRemoved
		{
			get { return _isRemoved; }
			set { _isRemoved = value; }
		}
		#endregion INotifyPropertyChanged Members
	}
}
