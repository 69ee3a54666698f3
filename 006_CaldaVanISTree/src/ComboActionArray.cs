/*
 * Holds a list of action arrays and passes each bulk operation (cloning, target updates, reference
 * replacement, resizing, pruning) to every contained ActionArray. It also adds a two-index indexer
 * that reads or edits one action in one array.
 */
using System.Collections.Generic;
using System.Linq;
using CaldaVan.CommonUtil;

namespace CaldaVan.ISTree
{
	public class ComboActionArray : List<ActionArray>, IComboActionInterface
	{
		public ComboActionArray()
			: base()
		{
		}

		/// <summary>
		/// Starts with count empty action arrays; a count of zero or less leaves the list empty.
		/// </summary>
		public ComboActionArray(int count)
			: base()
		{
			for (int i = 0; i < count; i++)
				this.Add(new ActionArray());
		}

		#region Copy Methods
		/// <summary>
		/// Returns a deep copy of this object
		/// </summary>
		/// <returns></returns>
		public ComboActionArray Clone()
		{
			ComboActionArray cloneArray = new ComboActionArray();
			foreach (ActionArray actions in this)
				cloneArray.Add(actions.Clone());
			return cloneArray;
		}
		#endregion

		public void UpdateTargets(ISProject project)
		{
			foreach (ActionArray actions in this)
				actions.UpdateTargets(project);
		}

		public void ReplaceRef(ISObject originalRef, ISObject replacementRef)
		{
			foreach (ActionArray actions in this)
				actions.ReplaceRef(originalRef, replacementRef);
		}

		public void SetActionCount(int size)
		{
			foreach (ActionArray actions in this)
				actions.SetCount(size);
		}

		public void RemoveEmpty()
		{
			foreach (ActionArray actions in this)
				actions.RemoveEmpty();
		}

		/// <summary>
		/// Reading returns null when arrayIndex is past the end of the list or actionIndex is past
		/// the end of that array. Writing null truncates instead of storing: with five actions and
		/// actionIndex 2, items are removed until two remain.
		/// </summary>
		public ActionItem this[int arrayIndex, int actionIndex]
		{
			get
			{
				if (arrayIndex < this.Count)
				{
					ActionArray array = this[arrayIndex];
					if (actionIndex < array.Count)
						return array[actionIndex];
				}
				return null;
			}
			set
			{
				if (arrayIndex < this.Count)
				{
					ActionArray array = this[arrayIndex];
					if (value != null)
						array[actionIndex] = value;
					else
						while (array.Count > actionIndex)
							array.RemoveAt(actionIndex);
				}
			}
		}
	}
}
