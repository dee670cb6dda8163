/*
 * ColorTabPage is a panel that carries a tab's text and image index, and reads its position and
 * selected state from its parent, which it casts to ColorTab. ColorTabPageCollection stores
 * nothing itself: every member passes through to the owner's Controls. Adding a page therefore
 * parents it to the ColorTab, and the order of Controls is the tab order.
 */
using System;
using System.Windows.Forms;

namespace TabControl
{
	public class ColorTabPage : System.Windows.Forms.Panel
	{
		#region Private Variables

		/// <summary>
		/// -1 means no image; ColorTab draws an image only when this index is within its ImageList.
		/// </summary>
		private int _ImageIndex;

		private string _Text;

		#endregion Private Variables

		#region Constructor

		public ColorTabPage()
		{
			_Text = "";
			_ImageIndex = -1;
		}

		#endregion Constructor

		#region Properties

		public int ImageIndex
		{
			get
			{
				return _ImageIndex;
			}
			set
			{
				_ImageIndex = value;
			}
		}

		/// <summary>
		/// Position among the parent's controls, which ColorTab uses as the tab index; -1 while the
		/// page has no parent.
		/// </summary>
		public int Index
		{
			get
			{
				if (this.Parent != null)
				{
					return this.Parent.Controls.IndexOf(this);
				}

				return -1;
			}
		}
		public bool IsSelected
		{
			get
			{
				if (this.Parent != null)
				{
					// Throws InvalidCastException if the parent is not a ColorTab.
					ColorTab ct = (ColorTab)this.Parent;
					return ct.SelectedIndex == this.Index;
				}

				return false;
			}
		}

		public string TabText
		{
			get
			{
				return _Text;
			}
			set
			{
				_Text = value;
			}
		}

		#endregion Properties	
	}

	public class ColorTabPageCollection : System.Collections.IList
	{
		public ColorTabPageCollection(ColorTab owner)
		{
			this.owner = owner;
		}

		public int Add(ColorTabPage tabPage)
		{
			return List.Add(tabPage);
		}

		public virtual void Clear()
		{
			List.Clear();
		}

		public virtual bool Contains(object value)
		{
			return List.Contains(value);
		}

		public virtual void CopyTo(Array array, int index)
		{
			List.CopyTo(array, index);
		}

		public virtual System.Collections.IEnumerator GetEnumerator()
		{
			return List.GetEnumerator();
		}

		public virtual int IndexOf(object value)
		{
			return List.IndexOf(value);
		}

		public virtual void Insert(int index, object value)
		{
			// The control collection cannot insert, so the page is added and then moved.
			owner.Controls.Add((Control)value);
			owner.Controls.SetChildIndex((Control)value, index);
		}

		public void Remove(ColorTabPage tabPage)
		{
			List.Remove(tabPage);
		}

		public virtual void RemoveAt(int index)
		{
			List.RemoveAt(index);
		}

		int System.Collections.IList.Add(object value)
		{
			return List.Add(value);
		}

		void System.Collections.IList.Remove(object value)
		{
			List.Remove(value);
		}

		public virtual int Count
		{
			get
			{
				return List.Count;
			}
		}

		public virtual bool IsFixedSize
		{
			get
			{
				return List.IsFixedSize;
			}
		}

		public virtual bool IsReadOnly
		{
			get
			{
				return List.IsReadOnly;
			}
		}

		public virtual bool IsSynchronized
		{
			get
			{
				return List.IsSynchronized;
			}
		}

		public object this[int index]
		{
			get
			{
				// Returns null, rather than throwing, for a child control that is not a
				// ColorTabPage.
				return List[index] as ColorTabPage;
			}
			set
			{
				// The control collection cannot replace either: the old page goes, the new one is inserted.
				RemoveAt(index);
				Insert(index, value);
			}
		}

		/// <summary>
		/// All storage is the owner's control collection, so removing a page here also removes it
		/// from the ColorTab.
		/// </summary>
		private System.Collections.IList List
		{
			get
			{
				return owner.Controls;
			}
		}

		public virtual object SyncRoot
		{
			get
			{
				return List.SyncRoot;
			}
		}

		private ColorTab owner;
	}
}
