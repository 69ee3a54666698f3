/*
 * Node of a tree in which each TreeItem holds a name, an arbitrary value, a target flag and a list
 * of children that the constructor sets to a non-null list when none is given.
 */
using System.Collections.Generic;

namespace CaldaVan.ISTree
{
    public class TreeItem
    {
        public string Name { get; set; }

        public object Value { get; set; }

        public bool ValidTarget { get; set; }

        public List<TreeItem> Children { get; set; }

        public TreeItem(string name, object value, bool validTarget, List<TreeItem> children = null)
        {
            this.Name = name;
            this.Value = value;
            this.ValidTarget = validTarget;
            if (children != null)
                this.Children = children;
            else
                this.Children = new List<TreeItem>();
        }
    }
}
