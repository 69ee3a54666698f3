/*
 * Models a tree of configuration nodes: each ISObject owns a Children list, exposes it through
 * IList<ISObject>, and links upward through Parent and to an ISProject. Searches, breadth-first
 * and depth-first walks, and ancestor checks all follow those links. Reflection over properties
 * marked with ControlTypeAttribute drives three jobs: Update copies edited values into a node,
 * GetISObjectProperties builds property paths that lead to references to other nodes and caches
 * them per type on the project, and GetObjRefs and RemoveRefs follow those paths to collect or
 * strip such references. The class also stores names encrypted when a subclass opts in, builds
 * combo and tree choices for editors, and forwards tree-wide calls such as DeserializationComplete
 * to every child.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using CaldaVan.CommonUtil;
using CaldaVan.ZendeTro;
using CaldaVan.UIFramework;

namespace CaldaVan.ISTree
{
    /// <summary>
    /// Base node of the tree. Most virtual members return neutral defaults (false, null, empty)
    /// that subclasses override, while the recursive ones pass the call on to Children.
    /// </summary>
    [Layout(LayoutType.Container, false)]
    public class ISObject : INotifyPropertyChanged, IList<ISObject>
    {
        /// <summary>
        /// Backing field for Expanded, so that its setter can raise PropertyChanged after each
        /// assignment.
        /// </summary>
        private bool expanded;

        /// <summary>
        /// Passphrase that Name hands to Encrypt and Decrypt whenever EncryptName returns true.
        /// Decrypt derives its key from this same value, so changing it leaves names already stored
        /// in EncryptedName unreadable.
        /// </summary>
        internal static string ISCryptPhrase = "<crypt-passphrase>";

        /// <summary>
        /// Checked on every get and set of Name. The default of false stores the name as plain text
        /// in EncryptedName. The constructor assigns Name, so an override of this method already
        /// runs before the subclass constructor body.
        /// </summary>
        public virtual bool EncryptName()
        {
            return false;
        }

        /// <summary>
        /// Name itself is marked DoNotSerialize, while EncryptedName is the stored form. With
        /// encryption on, each read decrypts Base64 ciphertext and each write encrypts, so a null
        /// value or a non-Base64 EncryptedName throws rather than round-tripping.
        /// </summary>
        [ControlType(UIControlType.Text, Label = "Name:", LabelID = "OBJECTNAME")]
        [RuleType(UIRuleType.UniqueName)]
        [DoNotSerialize]
        public string Name
        {
            get
            {
                if (EncryptName())
                    return Decrypt(EncryptedName, ISCryptPhrase);
                return EncryptedName;
            }
            set
            {
                if (EncryptName())
                    EncryptedName = Encrypt(value, ISCryptPhrase);
                else
                    EncryptedName = value;
            }
        }

        /// <summary>
        /// Holds either the plain name or its Base64 ciphertext, depending on EncryptName.
        /// Assigning it directly skips encryption, so callers that have plain text should go
        /// through Name.
        /// </summary>
        public string EncryptedName { get; set; }

        /// <summary>
        /// Read-only in the editor. It is the key that Update passes to FindNodeByID when it remaps
        /// references, and it is the number that ValueName puts in brackets.
        /// </summary>
        [ControlType(UIControlType.Label, Label = "ID:", LabelID = "OBJECTID")]
        [RuleType(UIRuleType.ReadOnly)]
        public uint ID { get; set; }

        /// <summary>
        /// The Placeholder rule makes GetComboValues fill this combo from the project's root
        /// placeholder of ISUserLevel.
        /// </summary>
        [ControlType(UIControlType.Combo, Label = "User Level:", LabelID = "USERLEVELID")]
        [RuleType(UIRuleType.Placeholder, DataType = typeof(ISUserLevel))]
        public ISUserLevel UserLevel { get; set; }

        [ControlType(UIControlType.MultiLineText, Label = "Notes:", LabelID = "NOTES")]
        public string Notes { get; set; }

        /// <summary>
        /// Flags has no ControlType attribute, so the reflection copy in Update skips it and Update
        /// assigns it explicitly.
        /// </summary>
        public ulong Flags { get; set; }

        /// <summary>
        /// Backing list for every IList member, walk, search and recursive call in this class. The
        /// constructor sets it, and replacing it with null breaks all of them.
        /// </summary>
        public virtual List<ISObject> Children { get; set; }

        /// <summary>
        /// Set to ushort.MaxValue by the constructor. The index lookups further down return that
        /// same value when no node is found.
        /// </summary>
        [DoNotSerialize]
        public ushort Index { get; set; }

        /// <summary>
        /// Ancestor walks such as RTUParent, ReferenceName, FindParent and HasParent stop when this
        /// is null. Add, Insert and the indexers leave it unchanged.
        /// </summary>
        [DoNotSerialize]
        public ISObject Parent { get; set; }

        /// <summary>
        /// Members such as CanDelete, GetISObjectProperties, GetComboValues and the tree builders
        /// dereference this without a null check, so it must be set before they are used.
        /// </summary>
        [DoNotSerialize]
        public ISProject Project { get; set; }

        /// <summary>
        /// Filled by AddExternalRefs with the nodes that this node and its descendants refer to.
        /// </summary>
        [DoNotSerialize]
        public List<ISObject> ExternalRefs { get; set; }

        /// <summary>
        /// Only this property raises PropertyChanged; Selected and the other properties are plain
        /// auto-properties.
        /// </summary>
        [DoNotSerialize]
        public bool Expanded
        {
            get { return expanded; }
            set
            {
                expanded = value;
                OnPropertyChanged("Expanded");
            }
        }

        [DoNotSerialize]
        public bool Selected { get; set; }

        /// <summary>
        /// True only when the project's license has brand Standard or brand Partner together with
        /// Model 1. It is false whenever Project or its License is null.
        /// </summary>
        public bool IsCaldaVanLite
        {
            get
            {
                if (Project == null || Project.License == null)
                    return false;
                return (Project.License.Brand == LicenseInfoMessage.Brands.Standard && Project.License.Model == 1)
                    || (Project.License.Brand == LicenseInfoMessage.Brands.Partner && Project.License.Model == 1);
            }
        }

        /// <summary>
        /// Capability defaults: a plain node cannot add children or join access groups, but it can
        /// get siblings. Subclasses override these to enable editor actions.
        /// </summary>
        public virtual bool CanAdd
        {
            get { return false; }
        }

        public virtual bool CanAddMultiple
        {
            get { return false; }
        }

        public virtual bool CanAddSiblings
        {
            get { return true; }
        }

        /// <summary>
        /// A node inside an RTU, other than the RTU itself, lets that RTU decide through
        /// CanDeleteChild. Otherwise direct children of Project.Root_Constructs cannot be deleted,
        /// and everything else can. Without an RTU ancestor this needs Project to be set.
        /// </summary>
        public virtual bool CanDelete
        {
            get
            {
                ISRTU rtu = RTUParent;
                if (rtu != null && rtu != this)
                    return rtu.CanDeleteChild(this);
                if (Parent == Project.Root_Constructs)
                    return false;
                return true;
            }
        }

        public virtual bool CanAddToAccessGroup
        {
            get { return false; }
        }

        /// <summary>
        /// A null result means the node offers no custom actions. CustomAction is the matching
        /// handler.
        /// </summary>
        public virtual List<string> CustomActions()
        {
            return null;
        }

        public virtual bool CanReprogram
        {
            get { return false; }
        }

        public virtual string SelectedImageKey
        {
            get { return ImageKey; }
        }

        public virtual string PropertyPageImageKey
        {
            get { return ImageKey; }
        }

        /// <summary>
        /// The ID is bracketed before the name. For example, ID 12 and Name "Door" give "[12]
        /// Door", which GetIDFromValueName turns back into 12.
        /// </summary>
        public virtual string ValueName
        {
            get { return "[" + ID + "] " + Name; }
        }

        public virtual bool IsAccessEntry
        {
            get { return false; }
        }

        /// <summary>
        /// Returns a new empty list on each call, so adding to the result does not change the node.
        /// </summary>
        public virtual List<ISObject> AccessEntryReaders
        {
            get { return new List<ISObject>(); }
        }

        public virtual bool IsTimeZone
        {
            get { return false; }
        }

        public virtual IEnumerable InternalList
        {
            get { return null; }
        }

        public virtual string GetQuickConfigName
        {
            get { return null; }
        }

        public virtual bool IsCamera
        {
            get { return false; }
        }

        /// <summary>
        /// Default visibility hooks: no child is hidden, and the node does not report hidden
        /// children.
        /// </summary>
        public virtual bool IsHidden(ISObject child)
        {
            return false;
        }

        public virtual bool HasHiddenChildren
        {
            get { return false; }
        }

        /// <summary>
        /// Update passes this value, read from the source node, to UpdateControlTypeProperties.
        /// True means properties marked DoNotSerialize are copied as well.
        /// </summary>
        public virtual bool UpdateDoNotSerializeProperties
        {
            get { return true; }
        }

        /// <summary>
        /// Recursive: true if this node, or any node below it in Children, is an ISReader. The
        /// search stops at the first hit.
        /// </summary>
        public virtual bool HasReaders()
        {
            if (this is ISReader)
                return true;
            foreach (ISObject child in Children)
            {
                if (child.HasReaders())
                    return true;
            }
            return false;
        }

        public virtual List<ISMessageBase> CustomAction(Guid sessionID, string action)
        {
            return null;
        }

        public virtual string GetExtraHoverText(ObservableCollection<AlarmData> alarmList)
        {
            return string.Empty;
        }

        /// <summary>
        /// Uses a public static string property named DefaultImageKey on the runtime type when one
        /// exists, and otherwise the type name. The lookup does not pass FlattenHierarchy, so a
        /// static property declared only on a base class is not found.
        /// </summary>
        public virtual string ImageKey
        {
            get
            {
                Type type = GetType();
                PropertyInfo property = type.GetProperty("DefaultImageKey", BindingFlags.Static | BindingFlags.Public);
                if (property != null && property.CanRead && typeof(string).IsAssignableFrom(property.PropertyType))
                    return (string)property.GetValue(null, null);
                return type.Name;
            }
        }

        /// <summary>
        /// These IList members just forward to Children. They do not set Parent, Index or Project
        /// on the items.
        /// </summary>
        public void Add(ISObject item)
        {
            Children.Add(item);
        }

        public void Clear()
        {
            Children.Clear();
        }

        public bool Contains(ISObject item)
        {
            return Children.Contains(item);
        }

        /// <summary>
        /// Matches only direct children, using a case-sensitive invariant-culture comparison of
        /// Name.
        /// </summary>
        public bool Contains(string itemName)
        {
            foreach (ISObject child in Children)
            {
                if (child.Name.Equals(itemName, StringComparison.InvariantCulture))
                    return true;
            }
            return false;
        }

        public void CopyTo(ISObject[] array, int arrayIndex)
        {
            Children.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return Children.Count; }
        }

        /// <summary>
        /// Runs FindChildren to get the nodes of type T in the chosen walk order, then returns the
        /// first whose name matches. ignoreCase switches to the case-insensitive invariant
        /// comparison. Returns null when nothing matches.
        /// </summary>
        public T FindChild<T>(string name, SearchMethod searchMethod, bool ignoreCase = false) where T : ISObject
        {
            foreach (T child in FindChildren<T>(searchMethod))
            {
                if (child.Name.Equals(name, ignoreCase ? StringComparison.InvariantCultureIgnoreCase : StringComparison.InvariantCulture))
                    return child;
            }
            return default(T);
        }

        /// <summary>
        /// Returns the first descendant of type T that satisfies the predicate, in breadth-first
        /// order unless another order is given.
        /// </summary>
        public T FindChild<T>(Func<T, bool> predicate, SearchMethod searchMethod = SearchMethod.BreadthFirst) where T : ISObject
        {
            foreach (T child in FindChildren<T>(searchMethod))
            {
                if (predicate(child))
                    return child;
            }
            return default(T);
        }

        /// <summary>
        /// Lazy filter over FindChildren. The predicate runs only as the result is enumerated.
        /// </summary>
        public IEnumerable<T> FindChildren<T>(Func<T, bool> predicate, SearchMethod searchMethod = SearchMethod.BreadthFirst) where T : ISObject
        {
            foreach (T child in FindChildren<T>(searchMethod))
            {
                if (predicate(child))
                    yield return child;
            }
        }

        /// <summary>
        /// Picks the node source and then yields only the nodes of type T. The walks exclude this
        /// node itself. The yield makes the whole method deferred, so Children is read on the first
        /// MoveNext and not at call time.
        /// </summary>
        public IEnumerable<T> FindChildren<T>(SearchMethod searchMethod = SearchMethod.BreadthFirst) where T : ISObject
        {
            IEnumerable nodes;
            switch (searchMethod)
            {
                case SearchMethod.BreadthFirst:
                    nodes = WalkBreadthFirst();
                    break;
                case SearchMethod.DepthFirst:
                    nodes = WalkDepthFirst();
                    break;
                // Any SearchMethod other than the two walks searches only the direct children, not
                // descendants.
                default:
                    nodes = Children;
                    break;
            }
            foreach (ISObject child in nodes)
            {
                if (child is T)
                    yield return (T)child;
            }
        }

        /// <summary>
        /// Looks only at direct children. The child must be of type T and have a case-sensitive
        /// matching Name.
        /// </summary>
        public T GetChild<T>(string name) where T : ISObject
        {
            foreach (ISObject child in Children)
            {
                if (child is T && child.Name.Equals(name, StringComparison.InvariantCulture))
                    return (T)child;
            }
            return default(T);
        }

        public T GetChild<T>(Func<T, bool> predicate) where T : ISObject
        {
            foreach (ISObject child in Children)
            {
                if (child is T)
                {
                    T typedChild = (T)child;
                    if (predicate(typedChild))
                        return typedChild;
                }
            }
            return default(T);
        }

        public IEnumerable<T> GetChildren<T>() where T : ISObject
        {
            foreach (ISObject child in Children)
            {
                if (child is T)
                    yield return (T)child;
            }
        }

        public IEnumerable<T> GetChildren<T>(Func<T, bool> predicate) where T : ISObject
        {
            foreach (ISObject child in Children)
            {
                if (child is T)
                {
                    T value = (T)child;
                    if (predicate(value))
                        yield return value;
                }
            }
        }

        /// <summary>
        /// Level-order walk of all descendants, not including this node. For children A (with A1,
        /// A2) and B, it yields A, B, A1, A2.
        /// </summary>
        public IEnumerable<ISObject> WalkBreadthFirst()
        {
            Queue<ISObject> queue = new Queue<ISObject>(Children);
            while (queue.Count > 0)
            {
                ISObject obj = queue.Dequeue();
                // A null entry is skipped, and because it is skipped its subtree is never queued.
                if (obj != null)
                {
                    yield return obj;
                    foreach (ISObject child in obj.Children)
                        queue.Enqueue(child);
                }
            }
        }

        /// <summary>
        /// Pre-order walk of all descendants, not including this node. The same tree as above
        /// yields A, A1, A2, B.
        /// </summary>
        public IEnumerable<ISObject> WalkDepthFirst()
        {
            // The Stack constructor pushes items in order, so the children are reversed first to
            // make the first child pop first.
            Stack<ISObject> stack = new Stack<ISObject>(Enumerable.Reverse(Children));
            while (stack.Count > 0)
            {
                ISObject obj = stack.Pop();
                if (obj != null)
                {
                    yield return obj;
                    List<ISObject> children = obj.Children;
                    // Children are pushed last to first for the same reason, which keeps siblings
                    // in their list order.
                    for (int i = children.Count - 1; i >= 0; i--)
                        stack.Push(children[i]);
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return Children.GetEnumerator();
        }

        public IEnumerator<ISObject> GetEnumerator()
        {
            return Children.GetEnumerator();
        }

        public int IndexOf(ISObject item)
        {
            return Children.IndexOf(item);
        }

        public void Insert(int index, ISObject item)
        {
            Children.Insert(index, item);
        }

        /// <summary>
        /// Reports whatever the underlying Children list reports. For List&lt;T&gt; that is false.
        /// </summary>
        bool ICollection<ISObject>.IsReadOnly
        {
            get { return ((ICollection<ISObject>)Children).IsReadOnly; }
        }

        public bool Remove(ISObject item)
        {
            return Children.Remove(item);
        }

        public void RemoveAt(int index)
        {
            Children.RemoveAt(index);
        }

        public ISObject this[int index]
        {
            get { return Children[index]; }
            set { Children[index] = value; }
        }

        /// <summary>
        /// The lookup is a case-sensitive invariant match on Name among direct children only.
        /// </summary>
        public ISObject this[string itemName]
        {
            get
            {
                foreach (ISObject child in Children)
                {
                    if (child.Name.Equals(itemName, StringComparison.InvariantCulture))
                        return child;
                }
                // The getter throws KeyNotFoundException on a miss instead of returning null. Use
                // GetChild<T> when a null result is wanted.
                throw new KeyNotFoundException();
            }
            set
            {
                // The setter replaces the first child whose name matches itemName, and appends
                // value otherwise. The name of value itself is not checked.
                for (int i = 0; i < Children.Count; i++)
                {
                    ISObject child = Children[i];
                    if (child.Name.Equals(itemName, StringComparison.InvariantCulture))
                    {
                        Children[i] = value;
                        return;
                    }
                }
                Children.Add(value);
            }
        }

        /// <summary>
        /// The first LayoutAttribute found among the type's attributes decides the result: true
        /// only for LayoutType.Custom. It is false when no LayoutAttribute is present.
        /// </summary>
        public bool HasCustomUIForm
        {
            get
            {
                object[] attributes = GetType().GetCustomAttributes(true);
                foreach (object attribute in attributes)
                {
                    LayoutAttribute layout = attribute as LayoutAttribute;
                    if (layout != null)
                        return layout.LayoutType == LayoutType.Custom;
                }
                return false;
            }
        }

        /// <summary>
        /// The walk starts at this node, so an ISRTU returns itself. It returns null when no
        /// ancestor is an RTU.
        /// </summary>
        public virtual ISRTU RTUParent
        {
            get
            {
                for (ISObject node = this; node != null; node = node.Parent)
                {
                    if (node is ISRTU)
                        return node as ISRTU;
                }
                return null;
            }
        }

        /// <summary>
        /// Joins names from the root down with colons. For example, root "Site", parent "RTU1" and
        /// this node "Door" give "Site:RTU1:Door".
        /// </summary>
        public virtual string ReferenceName
        {
            get
            {
                string name = Name;
                for (ISObject node = Parent; node != null; node = node.Parent)
                    name = node.Name + ":" + name;
                return name;
            }
        }

        public override string ToString()
        {
            return ValueName;
        }

        /// <summary>
        /// Name is assigned through its setter, so a subclass whose EncryptName returns true stores
        /// "New" as ciphertext.
        /// </summary>
        public ISObject()
        {
            Name = "New";
            UserLevel = null;
            Notes = "";
            Flags = 0;
            Children = new List<ISObject>();
            Index = ushort.MaxValue;
            Parent = null;
            Project = null;
            UserLevel = null;
            ExternalRefs = new List<ISObject>();
        }

        /// <summary>
        /// Copies each public property that is both settable and marked with ControlTypeAttribute
        /// from testObj into this node. Properties marked DoNotSerialize are skipped unless the
        /// flag is set. The PropertyInfo objects come from testObj's type but are written to this,
        /// so both objects must share the properties' declaring types.
        /// </summary>
        private void UpdateControlTypeProperties(object testObj, bool updateDoNotSerializeProperties)
        {
            // This node's project is preferred. The source node's project is used only when this
            // one has none, and without any project values are copied unchanged.
            ISProject project = Project;
            if (project == null && (testObj is ISObject || testObj.GetType().IsSubclassOf(typeof(ISObject))))
                project = ((ISObject)testObj).Project;

            PropertyInfo[] properties = testObj.GetType().GetProperties();
            foreach (PropertyInfo property in properties)
            {
                if (!Attribute.IsDefined(property, typeof(ControlTypeAttribute)))
                    continue;
                if (!updateDoNotSerializeProperties && Attribute.IsDefined(property, typeof(DoNotSerializeAttribute)))
                    continue;

                // GetSetMethod returns only public setters, so properties with a non-public setter
                // are left alone.
                MethodInfo setter = property.GetSetMethod();
                if (setter == null)
                    continue;

                object value = property.GetValue(testObj, null);
                if (project != null)
                {
                    // A single node reference is swapped for the node with the same ID in the
                    // target project; FindNodeByID may return null, and null is then copied.
                    // Action arrays, expression lists and state lists are retargeted in place.
                    if (value is ISObject)
                        value = project.FindNodeByID(((ISObject)value).ID);
                    else if (value is ActionArray)
                        ((ActionArray)value).UpdateTargets(project);
                    else if (value is ComboActionArray)
                        ((ComboActionArray)value).UpdateTargets(project);
                    else if (value is List<Expression>)
                        Expression.UpdateTargets((List<Expression>)value, project);
                    else if (value is List<ObjectState>)
                        ObjectState.UpdateTargets((List<ObjectState>)value, project);
                }
                property.SetValue(this, value, null);
            }
        }

        /// <summary>
        /// Applies the reflection copy first, then assigns the core fields directly. This matters
        /// because Name is DoNotSerialize, so the copy may skip it, and Flags has no ControlType
        /// attribute. UserLevel ends up as the source's value, not the remapped one.
        /// </summary>
        public virtual void Update(ISObject updateWith)
        {
            UpdateControlTypeProperties(updateWith, updateWith.UpdateDoNotSerializeProperties);
            Name = updateWith.Name;
            UserLevel = updateWith.UserLevel;
            Notes = updateWith.Notes;
            Flags = updateWith.Flags;
        }

        /// <summary>
        /// Recursively builds property paths from type down to members that hold node references: a
        /// single ISObject, an ActionArray or ComboActionArray, or an IList of ISObject or
        /// Expression. Each path is the chain of PropertyInfo objects to follow from the root
        /// object. Value types, strings and properties with no control type end the search.
        /// </summary>
        public static void GetISObjectProperties(Type type, List<PropertyInfo> propertyList, List<ISObjectProperty> isObjectProperties)
        {
            PropertyInfo[] properties = type.GetProperties();
            foreach (PropertyInfo property in properties)
            {
                if (!Attribute.IsDefined(property, typeof(ControlTypeAttribute)))
                    continue;

                Type propertyType = property.PropertyType;
                if (propertyType.IsValueType || propertyType == typeof(string) || ControlTypeAttribute.GetControlType(property) == null)
                    continue;

                if (propertyType == typeof(ISObject) || propertyType.IsSubclassOf(typeof(ISObject))
                    || propertyType == typeof(ActionArray) || propertyType == typeof(ComboActionArray))
                {
                    // A direct reference ends the path here; ISObject-typed members are never
                    // descended into.
                    isObjectProperties.Add(new ISObjectProperty(propertyList, property));
                    continue;
                }

                bool handled = false;
                // The first IList<> interface decides the case. A list whose items are not
                // ISObject or Expression is descended into through its item type, with the list
                // property added to the path.
                foreach (Type interfaceType in propertyType.GetInterfaces())
                {
                    if (!interfaceType.IsGenericType || interfaceType.GetGenericTypeDefinition() != typeof(IList<>))
                        continue;

                    Type itemType = interfaceType.GetGenericArguments()[0];
                    if (itemType == typeof(ISObject) || itemType.IsSubclassOf(typeof(ISObject)) || itemType == typeof(Expression))
                    {
                        isObjectProperties.Add(new ISObjectProperty(propertyList, property));
                        break;
                    }

                    List<PropertyInfo> itemPath = new List<PropertyInfo>();
                    if (propertyList != null)
                        itemPath.AddRange(propertyList);
                    itemPath.Add(property);
                    GetISObjectProperties(itemType, itemPath, isObjectProperties);
                    handled = true;
                    break;
                }

                // Any other reference type is treated as a nested object and searched with the
                // path extended by this property. For example, a Schedule property holding an
                // Actions ActionArray yields the path "Schedule.Actions".
                if (!handled)
                {
                    List<PropertyInfo> path = new List<PropertyInfo>();
                    if (propertyList != null)
                        path.AddRange(propertyList);
                    path.Add(property);
                    GetISObjectProperties(propertyType, path, isObjectProperties);
                }
            }
        }

        /// <summary>
        /// Caches the paths per type in Project.ISObjectPropertiesByType, so reflection runs only
        /// on the first call for each type. Empty results are cached too. Project must not be null.
        /// </summary>
        public List<ISObjectProperty> GetISObjectProperties(Type type)
        {
            if (Project.ISObjectPropertiesByType.ContainsKey(type))
                return Project.ISObjectPropertiesByType[type];

            List<ISObjectProperty> properties = new List<ISObjectProperty>();
            GetISObjectProperties(type, null, properties);
            Project.ISObjectPropertiesByType[type] = properties;
            return properties;
        }

        /// <summary>
        /// Gathers references from this node and all its descendants, then appends them to
        /// ExternalRefs. Duplicates are removed only within this call's list, not against entries
        /// already in ExternalRefs.
        /// </summary>
        public void AddExternalRefs()
        {
            List<ISObject> refs = new List<ISObject>();
            GetRefExternals(refs, true);
            foreach (ISObject refObj in refs)
                ExternalRefs.Add(refObj);
        }

        /// <summary>
        /// Ignores null and any reference already in the list, so each node is collected at most
        /// once per gathering pass.
        /// </summary>
        public void CheckAddRef(ISObject refObj, List<ISObject> refExternalsList)
        {
            if (refObj != null && !refExternalsList.Contains(refObj))
                refExternalsList.Add(refObj);
        }

        /// <summary>
        /// Follows one property path starting at index. Intermediate values that are enumerable fan
        /// out to each item, so lists along the path are covered. At the last step it collects the
        /// single node, every action target, or each ISObject or Expression.Target in the list. A
        /// null value anywhere ends that branch.
        /// </summary>
        public void GetObjRefs(object testObj, ISObjectProperty objectProperty, int index, List<ISObject> refExternals)
        {
            object value = objectProperty.Properties[index].GetValue(testObj);
            if (value == null)
                return;

            if (index == objectProperty.Properties.Count - 1)
            {
                if (value is ISObject)
                {
                    CheckAddRef((ISObject)value, refExternals);
                }
                else if (value is ActionArray)
                {
                    foreach (ActionItem item in (ActionArray)value)
                        CheckAddRef(item.Target, refExternals);
                }
                else if (value is ComboActionArray)
                {
                    foreach (ActionArray actions in (ComboActionArray)value)
                    {
                        foreach (ActionItem item in actions)
                            CheckAddRef(item.Target, refExternals);
                    }
                }
                else
                {
                    // The only remaining path endings are lists of ISObject or Expression, so this
                    // cast matches what GetISObjectProperties produced.
                    IEnumerable items = (IEnumerable)value;
                    foreach (object item in items)
                    {
                        if (item is ISObject)
                            CheckAddRef((ISObject)item, refExternals);
                        else if (item is Expression)
                            CheckAddRef(((Expression)item).Target, refExternals);
                    }
                }
            }
            else
            {
                IEnumerable items = value as IEnumerable;
                if (items != null)
                {
                    foreach (object item in items)
                        GetObjRefs(item, objectProperty, index + 1, refExternals);
                }
                else
                {
                    GetObjRefs(value, objectProperty, index + 1, refExternals);
                }
            }
        }

        /// <summary>
        /// Runs every cached path for this node's type, then, when getChildRefs is true, repeats
        /// for each child and so for the whole subtree. The results go into the caller's list.
        /// </summary>
        public void GetRefExternals(List<ISObject> refExternals, bool getChildRefs)
        {
            List<ISObjectProperty> properties = GetISObjectProperties(GetType());
            foreach (ISObjectProperty property in properties)
                GetObjRefs(this, property, 0, refExternals);

            if (getChildRefs)
            {
                foreach (ISObject child in Children)
                    child.GetRefExternals(refExternals, true);
            }
        }

        /// <summary>
        /// Mirrors GetObjRefs but deletes references found in removeObjs. A single reference
        /// property is set to null, matching action items are removed, and matching list items are
        /// dropped. Returns true if anything changed anywhere along the path.
        /// </summary>
        public bool RemoveRefs(object testObj, ISObjectProperty objectProperty, int index, List<ISObject> removeObjs)
        {
            object value = objectProperty.Properties[index].GetValue(testObj);
            if (value == null)
                return false;

            bool removed = false;
            if (index == objectProperty.Properties.Count - 1)
            {
                if (value is ISObject)
                {
                    if (removeObjs.Contains((ISObject)value))
                    {
                        objectProperty.Properties[index].SetValue(testObj, null);
                        removed = true;
                    }
                }
                else if (value is ActionArray)
                {
                    ActionArray actions = value as ActionArray;
                    // The index advances only when nothing was removed, so the item that shifts
                    // into slot i is checked as well.
                    for (int i = 0; i < actions.Count; )
                    {
                        if (removeObjs.Contains(actions[i].Target))
                        {
                            actions.RemoveAt(i);
                            removed = true;
                        }
                        else
                            i++;
                    }
                }
                else if (value is ComboActionArray)
                {
                    foreach (ActionArray actions in (ComboActionArray)value)
                    {
                        for (int i = 0; i < actions.Count; )
                        {
                            if (removeObjs.Contains(actions[i].Target))
                            {
                                actions.RemoveAt(i);
                                removed = true;
                            }
                            else
                                i++;
                        }
                    }
                }
                else
                {
                    // Matches are gathered first and removed after the loop, because changing a
                    // list while a foreach runs over it throws. Items that are neither ISObject
                    // nor Expression get a null target.
                    List<object> toRemove = null;
                    IList list = value as IList;
                    foreach (object item in list)
                    {
                        ISObject target = null;
                        if (item is ISObject)
                            target = (ISObject)item;
                        else if (item is Expression)
                            target = ((Expression)item).Target;

                        if (removeObjs.Contains(target))
                        {
                            if (toRemove == null)
                                toRemove = new List<object>();
                            toRemove.Add(item);
                        }
                    }
                    if (toRemove != null)
                    {
                        foreach (object item in toRemove)
                            list.Remove(item);
                        removed = true;
                    }
                }
            }
            else
            {
                IEnumerable items = value as IEnumerable;
                if (items != null)
                {
                    // The results are ORed so that one change in any item of the fan-out marks the
                    // whole path as changed.
                    foreach (object item in items)
                        removed |= RemoveRefs(item, objectProperty, index + 1, removeObjs);
                }
                else
                {
                    removed = RemoveRefs(value, objectProperty, index + 1, removeObjs);
                }
            }
            return removed;
        }

        /// <summary>
        /// Applies RemoveRefs to this node's own paths only; children are not visited. Returns true
        /// when at least one reference was removed.
        /// </summary>
        public bool RemoveExternalRefs(List<ISObject> removeObjs)
        {
            bool removed = false;
            List<ISObjectProperty> properties = GetISObjectProperties(GetType());
            foreach (ISObjectProperty property in properties)
                removed |= RemoveRefs(this, property, 0, removeObjs);
            return removed;
        }

        /// <summary>
        /// The base version only forwards the call to each child. An override that does not call
        /// base stops the check for the subtree below it.
        /// </summary>
        public virtual void NodeRequiredUpdateCheck(Guid sessionID, ISObject obj, bool deleted, List<ISMessageBase> messages)
        {
            foreach (ISObject child in Children)
                child.NodeRequiredUpdateCheck(sessionID, obj, deleted, messages);
        }

        public virtual bool DownloadRequiredCheck(ISObject obj, bool deleted, bool added)
        {
            return false;
        }

        /// <summary>
        /// Same pattern as above: the base version just recurses into Children.
        /// </summary>
        public virtual void SetValueToDefault()
        {
            foreach (ISObject child in Children)
                child.SetValueToDefault();
        }

        public virtual ISObject CreateChild()
        {
            return null;
        }

        /// <summary>
        /// Builds a child through the parameterless CreateChild and names it. The base CreateChild
        /// returns null, in which case null is returned and nothing is named.
        /// </summary>
        public virtual ISObject CreateChild(string name)
        {
            ISObject child = CreateChild();
            if (child != null)
                child.Name = name;
            return child;
        }

        public virtual T CreateChild<T>() where T : ISObject
        {
            return CreateChild() as T;
        }

        /// <summary>
        /// A name of null keeps the child's constructor default, which is "New". A child that is
        /// not a T comes back as null.
        /// </summary>
        public virtual T CreateChild<T>(string name) where T : ISObject
        {
            T child = CreateChild<T>();
            if (child != null && name != null)
                child.Name = name;
            return child;
        }

        /// <summary>
        /// Depth-first, pre-order search. With wildcard set, find is treated as a case-insensitive
        /// regular expression matched anywhere in the name, so "Door" matches "Front Door 2". The
        /// first name match ends the search, and it comes back as null when it is not a T.
        /// </summary>
        public virtual T FindChild<T>(string find, bool searchChildren = true, bool wildcard = false) where T : ISObject
        {
            foreach (ISObject child in Children)
            {
                if ((!wildcard && child.Name == find) || (wildcard && Regex.IsMatch(child.Name, find, RegexOptions.IgnoreCase)))
                    return child as T;

                if (searchChildren)
                {
                    T found = child.FindChild<T>(find, searchChildren, wildcard);
                    if (found != null)
                        return found;
                }
            }
            return default(T);
        }

        /// <summary>
        /// Returns the first ISDBTable child, searched in pre-order, whose IsCustom is true, cast
        /// to T. The table variable carries over between iterations of this loop, while each
        /// recursive call starts with its own.
        /// </summary>
        public virtual T FindTableChild<T>(bool searchChildren = true) where T : ISObject
        {
            ISDBTable table = null;
            foreach (ISObject child in Children)
            {
                if (child is ISDBTable)
                    table = (ISDBTable)child;
                if (table != null && table.IsCustom)
                    return table as T;

                if (searchChildren)
                {
                    T found = child.FindTableChild<T>(searchChildren);
                    if (found != null)
                        return found;
                }
            }
            return default(T);
        }

        /// <summary>
        /// Finds the nearest ancestor of type T, starting from Parent so this node is never
        /// returned. The result is null at the root.
        /// </summary>
        public virtual T FindParent<T>() where T : ISObject
        {
            ISObject node = Parent;
            for (; node != null; node = node.Parent)
            {
                if (node is T)
                    break;
            }
            return node as T;
        }

        /// <summary>
        /// Compares by reference along the Parent chain. includeSelf also accepts this node itself.
        /// </summary>
        public virtual bool HasParent(ISObject test, bool includeSelf = false)
        {
            if (includeSelf && this == test)
                return true;
            for (ISObject node = Parent; node != null; node = node.Parent)
            {
                if (node == test)
                    return true;
            }
            return false;
        }

        public virtual bool HasParent<T>(bool includeSelf = false) where T : ISObject
        {
            if (includeSelf && this is T)
                return true;
            for (ISObject node = Parent; node != null; node = node.Parent)
            {
                if (node is T)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Only ancestors of type T are passed to the predicate, and the first one it accepts gives
        /// true.
        /// </summary>
        public virtual bool HasParent<T>(Func<T, bool> predicate, bool includeSelf = false) where T : ISObject
        {
            if (includeSelf && this is T && predicate((T)this))
                return true;
            for (ISObject node = Parent; node != null; node = node.Parent)
            {
                if (node is T && predicate((T)node))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Defaults that refuse drops and auto-creation. CanAutoCreateChildFor reaches
        /// CanAutoCreate&lt;T&gt; through reflection.
        /// </summary>
        public virtual bool CanDrop(ISObject dropTarget)
        {
            return false;
        }

        public virtual bool CanAutoCreate<T>()
        {
            return false;
        }

        public virtual T AutoCreate<T>() where T : ISObject
        {
            return default(T);
        }

        /// <summary>
        /// The key is the 16-byte MD5 hash of the UTF-8 passphrase, used as a TripleDES key in ECB
        /// mode with PKCS7 padding. The ciphertext is returned as Base64. For example, "Door" (4
        /// bytes) pads to one 8-byte block, which encodes to 12 Base64 characters.
        /// </summary>
        public static string Encrypt(string text, string passphrase)
        {
            byte[] result;
            UTF8Encoding encoding = new UTF8Encoding();
            MD5CryptoServiceProvider hashProvider = new MD5CryptoServiceProvider();
            byte[] key = hashProvider.ComputeHash(encoding.GetBytes(passphrase));
            TripleDESCryptoServiceProvider algorithm = new TripleDESCryptoServiceProvider();
            algorithm.Key = key;
            algorithm.Mode = CipherMode.ECB;
            algorithm.Padding = PaddingMode.PKCS7;
            byte[] data = encoding.GetBytes(text);
            try
            {
                ICryptoTransform encryptor = algorithm.CreateEncryptor();
                result = encryptor.TransformFinalBlock(data, 0, data.Length);
            }
            finally
            {
                // Clear releases both providers even when the transform throws.
                algorithm.Clear();
                hashProvider.Clear();
            }
            return Convert.ToBase64String(result);
        }

        /// <summary>
        /// Reverses Encrypt and needs the same passphrase to rebuild the key. Input that is not
        /// valid Base64 throws FormatException before any decryption starts.
        /// </summary>
        public static string Decrypt(string text, string passphrase)
        {
            byte[] result;
            UTF8Encoding encoding = new UTF8Encoding();
            MD5CryptoServiceProvider hashProvider = new MD5CryptoServiceProvider();
            byte[] key = hashProvider.ComputeHash(encoding.GetBytes(passphrase));
            TripleDESCryptoServiceProvider algorithm = new TripleDESCryptoServiceProvider();
            algorithm.Key = key;
            algorithm.Mode = CipherMode.ECB;
            algorithm.Padding = PaddingMode.PKCS7;
            byte[] data = Convert.FromBase64String(text);
            try
            {
                ICryptoTransform decryptor = algorithm.CreateDecryptor();
                result = decryptor.TransformFinalBlock(data, 0, data.Length);
            }
            finally
            {
                algorithm.Clear();
                hashProvider.Clear();
            }
            return encoding.GetString(result);
        }

        public static string GetValueName(ISObject target)
        {
            if (target != null)
                return target.ValueName;
            return null;
        }

        /// <summary>
        /// Parses the number between a leading '[' and the first ']'. For example, "[12] Door"
        /// gives end 3, so Substring(1, 2) is "12". It returns uint.MaxValue when the brackets are
        /// absent, including for an empty string, and Convert throws when the bracketed text is not
        /// a number.
        /// </summary>
        public static uint GetIDFromValueName(string valueName)
        {
            int end = valueName.IndexOf(']');
            if (end != -1 && valueName[0] == '[')
                return Convert.ToUInt32(valueName.Substring(1, end - 1));
            return uint.MaxValue;
        }

        public static ISObject GetObjectFromValueName(string valueName, ISProject project)
        {
            return project.FindNodeByID(GetIDFromValueName(valueName));
        }

        /// <summary>
        /// Returns ushort.MaxValue when the bracketed ID is missing or no node has that ID.
        /// </summary>
        public static ushort GetIndexFromValueName(string valueName, ISProject project)
        {
            ISObject node = project.FindNodeByID(GetIDFromValueName(valueName));
            if (node != null)
                return node.Index;
            return ushort.MaxValue;
        }

        /// <summary>
        /// Unlike the overload above, this compares valueName with each direct child's plain Name
        /// using ordinal equality, with no bracket parsing.
        /// </summary>
        public static ushort GetIndexFromValueName(string valueName, ISObject parent)
        {
            foreach (ISObject child in parent)
            {
                if (child.Name == valueName)
                    return child.Index;
            }
            return ushort.MaxValue;
        }

        public string ImageExists(string imageName)
        {
            return null;
        }

        /// <summary>
        /// Sets the same user level on this node and, recursively, on every descendant.
        /// </summary>
        public void ReplaceAllUserLevels(ISUserLevel userLevel)
        {
            UserLevel = userLevel;
            foreach (ISObject child in Children)
                child.ReplaceAllUserLevels(userLevel);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copying the handler to a local first avoids a NullReferenceException if the last
        /// subscriber detaches between the check and the call.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        public virtual string GetLabel()
        {
            return Name;
        }

        /// <summary>
        /// True only for an ISPlaceholder whose DataType is exactly T; derived types do not count.
        /// </summary>
        public bool IsPlaceholder<T>()
        {
            return this is ISPlaceholder && ((ISPlaceholder)this).DataType == typeof(T);
        }

        /// <summary>
        /// Builds combo entries from the property's RuleType attributes. A Placeholder rule adds an
        /// optional leading entry from StringValue (with a null value), then every item of the
        /// project's root placeholder of rule.DataType. A List rule adds one labelled value per
        /// rule. The returned rule type tells the caller which kind of combo was built.
        /// </summary>
        public virtual UIRuleType GetComboValues(PropertyInfo property, UIStringTable stringTable, out List<ComboItem> values)
        {
            values = new List<ComboItem>();
            List<RuleTypeAttribute> rules = RuleTypeAttribute.GetRules(property);
            UIRuleType ruleType = UIRuleType.List;
            foreach (RuleTypeAttribute rule in rules)
            {
                if (rule.RuleType == UIRuleType.Placeholder)
                {
                    ruleType = UIRuleType.Placeholder;
                    if (rule.StringValue != null && rule.StringValue.Length != 0)
                        values.Add(new ComboItem(rule.StringValue, null));
                    ISPlaceholder placeholder = Project.FindPlaceholderOfType(Project, PlaceholderType.Root, rule.DataType);
                    foreach (ISObject item in placeholder)
                        values.Add(new ComboItem(item.Name, item));
                }
                else if (rule.RuleType == UIRuleType.List)
                {
                    if (rule.StringValue != null)
                    {
                        // A List rule whose DataType is bool carries its value in BoolValue; every
                        // other List rule uses IntValue as an int.
                        if (rule.DataType != null && rule.DataType == typeof(bool))
                            values.Add(new ComboItem(rule.StringValue, rule.BoolValue));
                        else
                            values.Add(new ComboItem(rule.StringValue, (int)rule.IntValue));
                    }
                    else
                    {
                        // Without a StringValue, the label is the LabelID's entry in the string
                        // table, falling back to Label, or just the number when no LabelID is set.
                        string label = rule.IntValue.ToString();
                        if (rule.LabelID != null)
                        {
                            if (stringTable.ContainsKey(rule.LabelID))
                                label = stringTable[rule.LabelID];
                            else
                                label = rule.Label;
                        }
                        values.Add(new ComboItem(label, (int)rule.IntValue));
                    }
                }
            }
            // Only pure List combos are sorted. Once any Placeholder rule appears, the entries
            // keep the placeholder's own order.
            if (ruleType == UIRuleType.List)
                values.Sort();
            return ruleType;
        }

        public virtual List<ComboItem> GetGridComboValues(UIStringTable stringTable, List<object> values, int columnIndex)
        {
            return null;
        }

        public virtual List<TreeItem> GetTreeItems(PropertyInfo property, UIStringTable stringTable)
        {
            return null;
        }

        /// <summary>
        /// True if this node or any visible descendant is a valid drop target for the property. A
        /// hidden node hides its whole subtree from the check.
        /// </summary>
        public bool HasValidDropChild(PropertyInfo property)
        {
            if (Project.IsTreeNodeHidden(this))
                return false;
            if (IsValidDrop(property, this))
                return true;
            foreach (ISObject child in Children)
            {
                if (child.HasValidDropChild(property))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Requires the exact runtime type; subclasses of type do not match. Hidden nodes and their
        /// subtrees are skipped.
        /// </summary>
        public bool HasChildOfType(Type type)
        {
            if (Project.IsTreeNodeHidden(this))
                return false;
            if (GetType() == type)
                return true;
            foreach (ISObject child in Children)
            {
                if (child.HasChildOfType(type))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Adds only the visible children that lead to a valid drop. Each item is marked selectable
        /// only when that child itself passes IsValidDrop, so parents appear just as a path to
        /// their targets.
        /// </summary>
        private void LoadTreeItems(TreeItem parent, ISObject node, PropertyInfo property)
        {
            foreach (ISObject child in node)
            {
                if (!Project.IsTreeNodeHidden(child) && child.HasValidDropChild(property))
                {
                    TreeItem item = new TreeItem(child.Name, child, IsValidDrop(property, child), null);
                    parent.Children.Add(item);
                    LoadTreeItems(item, child, property);
                }
            }
        }

        /// <summary>
        /// Root level of the drop tree built by LoadTreeItems. It returns null rather than an empty
        /// list when nothing qualifies.
        /// </summary>
        public List<TreeItem> GetTreeItems(PropertyInfo property)
        {
            List<TreeItem> items = new List<TreeItem>();
            foreach (ISObject child in Children)
            {
                if (!Project.IsTreeNodeHidden(child) && child.HasValidDropChild(property))
                {
                    TreeItem item = new TreeItem(child.Name, child, IsValidDrop(property, child), null);
                    items.Add(item);
                    LoadTreeItems(item, child, property);
                }
            }
            if (items.Count == 0)
                items = null;
            return items;
        }

        /// <summary>
        /// Same shape as the property-based builder, but an item is selectable only when its type
        /// equals type exactly.
        /// </summary>
        private void LoadTreeItems(TreeItem parent, ISObject node, Type type)
        {
            foreach (ISObject child in node)
            {
                if (!Project.IsTreeNodeHidden(child) && child.HasChildOfType(type))
                {
                    TreeItem item = new TreeItem(child.Name, child, child.GetType() == type, null);
                    parent.Children.Add(item);
                    LoadTreeItems(item, child, type);
                }
            }
        }

        public List<TreeItem> GetTreeItems(Type type)
        {
            List<TreeItem> items = new List<TreeItem>();
            foreach (ISObject child in Children)
            {
                if (!Project.IsTreeNodeHidden(child) && child.HasChildOfType(type))
                {
                    TreeItem item = new TreeItem(child.Name, child, child.GetType() == type, null);
                    items.Add(item);
                    LoadTreeItems(item, child, type);
                }
            }
            if (items.Count == 0)
                items = null;
            return items;
        }

        public virtual bool CanEvaluate
        {
            get { return false; }
        }

        public virtual List<ComboItem> GetEvaluationSelections(UIStringTable stringTable)
        {
            // A single entry with value 0 is the default for nodes that cannot be evaluated.
            return new List<ComboItem>() { new ComboItem("** Not Applicable ** ", 0) };
        }

        public virtual bool Evaluate(int selectionValue)
        {
            return false;
        }

        /// <summary>
        /// Before the type check, each DataType rule with a null DataType names a public method on
        /// editObject, which is called with (property, droppedObject) and must return bool. The
        /// first true accepts the drop. A method that cannot be found is skipped.
        /// </summary>
        public static bool IsValidDrop(PropertyInfo property, ISObject droppedObject, object editObject)
        {
            List<RuleTypeAttribute> rules = RuleTypeAttribute.GetRulesOfType(property, UIRuleType.DataType);
            foreach (RuleTypeAttribute rule in rules)
            {
                if (rule.DataType == null)
                {
                    MethodInfo method = editObject.GetType().GetMethod(rule.StringValue);
                    if (method != null && (bool)method.Invoke(editObject, new object[] { property, droppedObject }))
                        return true;
                }
            }
            return IsValidDrop(property, droppedObject);
        }

        /// <summary>
        /// Accepts the dropped node when its type equals, or derives from, the DataType of any
        /// DataType rule on the property. A null node is always rejected.
        /// </summary>
        public static bool IsValidDrop(PropertyInfo property, ISObject droppedObject)
        {
            if (droppedObject == null)
                return false;

            List<RuleTypeAttribute> rules = RuleTypeAttribute.GetRulesOfType(property, UIRuleType.DataType);
            foreach (RuleTypeAttribute rule in rules)
            {
                if ((rule.DataType != null && droppedObject.GetType().IsSubclassOf(rule.DataType)) || droppedObject.GetType() == rule.DataType)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The comparison action types are valid for every node. The conditional If family is added
        /// only for ISIOPoint and its subclasses.
        /// </summary>
        public bool BaseIsValidAction(ActionType actionType)
        {
            switch (actionType)
            {
                case ActionType.MatchExact:
                case ActionType.MatchPartial:
                case ActionType.MatchPartialEnd:
                case ActionType.MatchPartialAny:
                case ActionType.MatchLessThan:
                case ActionType.MatchLessOrEqual:
                case ActionType.MatchGreaterThan:
                case ActionType.MatchGreaterOrEqual:
                case ActionType.MatchNotEqual:
                    return true;
            }

            if (GetType() == typeof(ISIOPoint) || GetType().IsSubclassOf(typeof(ISIOPoint)))
            {
                switch (actionType)
                {
                    case ActionType.If:
                    case ActionType.IfNot:
                    case ActionType.AndIf:
                    case ActionType.AndIfNot:
                    case ActionType.OrIf:
                    case ActionType.OrIfNot:
                    case ActionType.XorIf:
                        return true;
                }
            }
            return false;
        }

        public virtual bool IsValidAction(ActionType actionType)
        {
            return BaseIsValidAction(actionType);
        }

        public virtual List<ISObject> UpgradeNecessaryCheck()
        {
            return null;
        }

        public virtual void DeserializationComplete()
        {
            foreach (ISObject child in Children)
                child.DeserializationComplete();
        }

        public virtual Dictionary<ISObject, string> AutoRename(ISObject original)
        {
            return null;
        }

        public virtual List<PropertyError> Validate()
        {
            return null;
        }

        /// <summary>
        /// Asks the parent to create a child, using it only to learn its type, then calls this
        /// node's CanAutoCreate&lt;T&gt; with that type through reflection. The child is not added
        /// to the parent by this method.
        /// </summary>
        public bool CanAutoCreateChildFor(ISObject parent)
        {
            if (parent.CanAdd)
            {
                ISObject child = parent.CreateChild();
                if (child != null)
                {
                    MethodInfo method = GetType().GetMethod("CanAutoCreate");
                    if (method != null)
                    {
                        MethodInfo generic = method.MakeGenericMethod(new Type[] { child.GetType() });
                        return (bool)generic.Invoke(this, null);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Scans every interlock group under each container in Project.Root_InterlockGroups. The
        /// foreach casts each item to ISInterlockGroup, so those containers must hold only groups.
        /// </summary>
        public bool IsInterlockGroupDoor()
        {
            foreach (ISObject groups in Project.Root_InterlockGroups)
            {
                foreach (ISInterlockGroup group in groups)
                {
                    if (group.InterlockedDoors.Contains(this))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The loop stops at the first ancestor equal to target or at the root, and the result is
        /// whether it stopped at target. A null target therefore always gives true.
        /// </summary>
        public bool IsChildOf(ISObject target)
        {
            ISObject node = Parent;
            for (; node != target && node != null; node = node.Parent)
            {
                if (node == target)
                    return true;
            }
            return node == target;
        }

        /// <summary>
        /// Appends every node below node in pre-order depth-first order, not including node itself.
        /// </summary>
        public static void GetAllDescendants(ISObject node, List<ISObject> descendants)
        {
            foreach (ISObject child in node)
            {
                descendants.Add(child);
                GetAllDescendants(child, descendants);
            }
        }

        public virtual bool IsEvaluationPoint(Expression expression, ISObject target)
        {
            return this == target;
        }

        /// <summary>
        /// Adds each message from ActionArray.Validate as a PropertyError tied to property, with
        /// prefix put in front of the text.
        /// </summary>
        public static void ValidateActions(PropertyInfo property, string prefix, ActionArray actions, bool serverSideOnly, List<PropertyError> propertyErrors)
        {
            List<string> errors = ActionArray.Validate(actions, serverSideOnly);
            if (errors != null)
            {
                foreach (string error in errors)
                    propertyErrors.Add(new PropertyError(prefix + error, property, null, null));
            }
        }

        /// <summary>
        /// The base version only recurses, and only when includeChildren is true. Subclasses add
        /// their own points and text.
        /// </summary>
        public virtual void GetReprogramData(List<ISObject> points, List<string> text, bool includeChildren)
        {
            if (includeChildren)
            {
                foreach (ISObject child in this)
                    child.GetReprogramData(points, text, includeChildren);
            }
        }

        public virtual void Reprogram(List<ISObject> changedNodes, List<ISObject> points, List<ISObject> replacementPoint, List<string> text, List<string> replacementText, bool includeChildren)
        {
            if (includeChildren)
            {
                foreach (ISObject child in this)
                    child.Reprogram(changedNodes, points, replacementPoint, text, replacementText, includeChildren);
            }
        }

        /// <summary>
        /// One path of properties from a root type to a member holding node references. GetObjRefs
        /// and RemoveRefs follow it by index.
        /// </summary>
        public class ISObjectProperty
        {
            public List<PropertyInfo> Properties { get; set; }

            /// <summary>
            /// Keeps the given list itself, so later changes to that list change this path too.
            /// </summary>
            public ISObjectProperty(List<PropertyInfo> properties)
            {
                Properties = properties;
            }

            /// <summary>
            /// Copies the parent path and appends property, so paths that branch from a shared
            /// prefix never share one list.
            /// </summary>
            public ISObjectProperty(List<PropertyInfo> properties, PropertyInfo property)
            {
                Properties = new List<PropertyInfo>();
                if (properties != null)
                    Properties.AddRange(properties);
                Properties.Add(property);
            }

            /// <summary>
            /// Joins the property names with dots, for example "Schedule.Actions", and gives
            /// "&lt;empty&gt;" for a missing or empty path.
            /// </summary>
            public override string ToString()
            {
                if (Properties == null || Properties.Count == 0)
                    return "<empty>";

                string path = Properties[0].Name;
                for (int i = 1; i < Properties.Count; i++)
                    path = path + "." + Properties[i].Name;
                return path;
            }
        }
    }
}
