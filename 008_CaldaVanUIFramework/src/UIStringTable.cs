using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
/* @file   UIStringTable.cs
 *
 * Class to store a collection of strings that are shown within UI elements.
 */

namespace CaldaVan.UIFramework
{
	/// <summary>
	/// Maps between internal ID's and resource strings.
	/// </summary>
	public class UIStringTable : ObservableDictionary<string,string>
	{

		/// <summary>
		/// Allows two tables to be merged
		/// </summary>
		public void Add(UIStringTable stringtable)
		{
			// A null table merges as nothing.
			if (stringtable == null)
				return;
			foreach (string str in stringtable.Keys)
			{
				try
				{
					this.Add(str, stringtable[str]);
				}
				catch (System.ArgumentException)
				{
					string existingValue = "";
					// A key that is already present is accepted when its text matches, so merging
					// overlapping tables is idempotent; only a differing text rethrows the
					// original exception.
					this.TryGetValue(str, out existingValue);
					if (existingValue != stringtable[str])
						throw;
				}
			}
		}

		public static IEnumerable<Type> GetLoadableTypes(Assembly assembly)
		{
		if (assembly == null) throw new ArgumentNullException("assembly");
		IEnumerable<Type> ret = null;
		try
		{
			ret = assembly.GetTypes();
		}
		catch (ReflectionTypeLoadException e)
		{
			// When some types fail to load, the ones that did load are still returned, with the
			// null slots removed.
			ret = e.Types.Where(t => t != null);
		}
		return ret;
		}
		/// <summary>
		/// Allows them to all be loaded at once.
		/// </summary>
		public void LoadDefaults(Assembly assembly)
		{
			if (assembly == null) return;
		
			foreach(Type t in GetLoadableTypes(assembly))
			if (Attribute.IsDefined(t, typeof(LayoutAttribute)))
			{
				// Useful: http://stackoverflow.com/questions/6990573/get-all-types-that-have-a-custom-attribute-and-that-attribute-matches-a-conditio
				foreach(PropertyInfo pr in t.GetProperties())
				{
					// Useful: https://msdn.microsoft.com/en-us/library/fe201os4.aspx
					object [] attrArray = pr.GetCustomAttributes( true ); 
					foreach ( Attribute attrAttr in attrArray )
					{
						ControlTypeAttribute ourAttr = attrAttr as ControlTypeAttribute;
						// Indexer assignment overwrites, so when several properties share a
						// LabelID, the last one scanned wins.
						if (ourAttr != null)
							this[ourAttr.LabelID] = ourAttr.Label; 
					}
				}
			}
		}
		/// <summary>
		/// For creating a sandbox in which testing can occur.
		/// </summary>
		public UIStringTable DeepCopy()
		{
			UIStringTable result = new UIStringTable();
			foreach (string str in this.Keys)
				{
					// Strings are immutable, so copying the references gives a table independent
					// of this one.
					result.Add(str, this[str]);
				}
			return result;
		}

	}

}
