/*
 * Builds and maintains a project's object tree. ISProject is the top node of that tree. It creates
 * a default tree of placeholders, users, screens, badges and a card database, caches the
 * well-known nodes in the Root_ properties, and keeps ObjectArray indexed by node ID so any node
 * can be found by its number. Each node attached through AddChild gets its subtree's user level,
 * fresh depth-first IDs and restored Project, Parent and Index links. CreateRoots finds many
 * cached roots by fixed child positions, so the order CreateChildren uses is a contract with
 * CreateRoots and with UpgradeNecessaryCheck, which migrates older trees in place. The remaining
 * members search references, delete nodes and free their IDs, and rebuild subtrees received as
 * NodeAddedMessage.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows;
using System.Windows.Media;

using CaldaVan.ZendeTro;
using CaldaVan.CommonUtil;
using CaldaVan.UIFramework;

namespace CaldaVan.ISTree
{
    /// <summary>
    /// Top node of the tree and itself an ISObject: CreateChildren registers it in its own
    /// ObjectArray before any child. Its direct children are, by position, setup, constructs,
    /// system layout, cardholder control and screen control.
    /// </summary>
    [Layout(LayoutType.Vertical, false)]
    public class ISProject : ISObject
    {
        /// <summary>
        /// Cached handles to well-known nodes. CreateRoots fills them, so they stay null on a
        /// freshly constructed or deserialized project until it runs. Roots() finds them by
        /// reflection on the "Root" name prefix, so renaming one changes what IsRoot and
        /// IsTreeNodeHidden report.
        /// </summary>
        public ISSetup Root_Setup { get; private set; }
        /// <summary>
        /// Taken by position as the first child of setup; the type searches in CreateRoots descend
        /// through it to reach computers, drivers and routing placeholders.
        /// </summary>
        public ISPlaceholder Root_ComputerSetup { get; private set; }
        public ISPlaceholder Root_Computers { get; private set; }

        /// <summary>
        /// These setup roots are found by a depth-first type search under setup, so their depth
        /// below it does not matter as long as PlaceholderType and data type match.
        /// </summary>
        public ISPlaceholder Root_Drivers { get; private set; }
        public ISPlaceholder Root_RoutingLevels { get; private set; }
        public ISPlaceholder Root_RoutingMasks { get; private set; }
        public ISPlaceholder Root_Databases { get; private set; }
        public ISPlaceholder Root_DistributionLists { get; private set; }
        
        /// <summary>
        /// Holds the event-formatter root while it is still a plain placeholder.
        /// UpgradeNecessaryCheck swaps in an ISEventFormatters node and sets this to null. The name
        /// does not begin with "Root", so Roots() skips it.
        /// </summary>
        public ISPlaceholder Old_Root_EventFormatters { get; private set; }
        /// <summary>
        /// Filled from setup child 4 by a type test, so it is null while that position still holds
        /// the old placeholder form.
        /// </summary>
        public ISEventFormatters Root_EventFormatters { get; private set; }
        
        /// <summary>
        /// Images, documentation, reports and sounds each have a parent placeholder plus an
        /// application folder at index 0 and a project folder at index 1.
        /// </summary>
        public ISPlaceholder Root_Images { get; private set; }
        public ISPlaceholder Root_ApplicationImages { get; private set; }
        public ISPlaceholder Root_ProjectImages { get; private set; }
        
        public ISPlaceholder Root_Documentation { get; private set; }
        public ISPlaceholder Root_ApplicationDocumentation { get; private set; }
        public ISPlaceholder Root_ProjectDocumentation { get; private set; }
        public ISPlaceholder Root_Messages { get; private set; }
        public ISPlaceholder Root_PopupQueues { get; private set; }
        public ISPlaceholder Root_Priorities { get; private set; }
        
        public ISPlaceholder Root_Reports { get; private set; }
        public ISPlaceholder Root_ApplicationReports { get; private set; }
        public ISPlaceholder Root_ProjectReports { get; private set; }
        
        public ISPlaceholder Root_Sounds { get; private set; }
        public ISPlaceholder Root_ApplicationSounds { get; private set; }
        public ISPlaceholder Root_ProjectSounds { get; private set; }
        
        /// <summary>
        /// Taken by position as setup child 12; its children are found by type search.
        /// </summary>
        public ISPlaceholder Root_UserSetup { get; private set; }
        public ISPlaceholder Root_IMLayouts { get; private set; }
        public ISPlaceholder Root_UserLevels { get; private set; }
        public ISPlaceholder Root_UserMasks { get; private set; }
        public ISPlaceholder Root_UserTemplates { get; private set; }
        public ISPlaceholder Root_Users { get; private set; }
        public ISPlaceholder Root_Voices { get; private set; }
        public ISPlaceholder Root_UserPrograms { get; private set; }

        /// <summary>
        /// Constructs is project child 1. Most of its roots are placeholders, but alarm zones is an
        /// ISAlarmZones node and four roots are special RTUs found by SpecialRTUType.
        /// </summary>
        public ISPlaceholder Root_Constructs { get; private set; }
        public ISPlaceholder Root_ActionGroups { get; private set; }
        public ISAlarmZones Root_AlarmZones { get; private set; }
        public ISPlaceholder Root_APBZones { get; private set; }
        public ISPlaceholder Root_CallStations { get; private set; }
        public ISRTU Root_CustomScripts { get; private set; }
        public ISPlaceholder Root_Doors { get; private set; }
        public ISPlaceholder Root_GuardTours { get; private set; }
        public ISPlaceholder Root_InterlockGroups { get; private set; }
        public ISRTU Root_ScheduledEvents { get; private set; }
        public ISRTU Root_SystemSchedules { get; private set; }
        public ISRTU Root_SystemTimePeriods { get; private set; }

        /// <summary>
        /// Project child 2. IsActionHidden, SpecialRTUs, GetAccessEntries and GetReaders walk it as
        /// site, area, RTU.
        /// </summary>
        public ISPlaceholder Root_SystemLayout { get; private set; }

        /// <summary>
        /// Project child 3. Time zones is read from position 4, the other roots by type search.
        /// </summary>
        public ISPlaceholder Root_CardholderControl { get; private set; }
        public ISPlaceholder Root_AccessGroups { get; private set; }
        public ISPlaceholder Root_Badges { get; private set; }
        public ISPlaceholder Root_CardDataScreens { get; private set; }
        public ISPlaceholder Root_CardholderGroups { get; private set; }
        public ISPlaceholder Root_Holidays { get; private set; }
        public ISPlaceholder Root_TimeZones { get; private set; }

        /// <summary>
        /// Project child 4. UpgradeNecessaryCheck reads shared screen objects from position 3.
        /// </summary>
        public ISPlaceholder Root_ScreenControl { get; private set; }
        public ISPlaceholder Root_PopupScreens { get; private set; }
        public ISPlaceholder Root_ScreenLists { get; private set; }
        public ISPlaceholder Root_Screens { get; private set; }
        public ISPlaceholder Root_SharedScreenObjects { get; private set; }
        /// <summary>
        /// Null on trees without a Hover Texts placeholder; UpgradeNecessaryCheck then appends one
        /// under screen control.
        /// </summary>
        public ISPlaceholder Root_HoverText{ get; private set; }

        /// <summary>
        /// Resolves the internal database without needing CreateRoots. It fills Root_Setup from the
        /// first child and Root_Databases by type search when either is missing, then returns the
        /// first database child whose IsInternal is set, or null.
        /// </summary>
        public ISDatabase MainDatabase
        {
            get
            {
                if (Root_Setup == null)
                {
                    // An empty project has no setup node yet, so there is no database to return.
                    if (Count <= 0)
                        return null;
                    
                    // Only an ISSetup in position 0 is accepted; any other node type gives null.
                    Root_Setup = this[0] as ISSetup;
                    if (Root_Setup == null)
                        return null;
                }

                if (Root_Databases == null)
                    Root_Databases = FindPlaceholderOfType(Root_Setup, PlaceholderType.Root, typeof(ISDatabase));

                // OfType skips children that are not databases. When no database is flagged as
                // internal, the result is null.
                return Root_Databases.OfType<ISDatabase>().FirstOrDefault(db => db.IsInternal);
            }
        }

        /// <summary>
        /// Lookup table from node ID to node: slot n holds the node whose ID is n. A null slot
        /// marks an ID that GetNextAvailableID may hand out again.
        /// </summary>
        public List<ISObject> ObjectArray { get; private set; }

        /// <summary>
        /// DoNotSerialize keeps this and the Hot* selections below out of the saved tree, so they
        /// start as null after loading.
        /// </summary>
        [DoNotSerialize]
        public LicenseInfoMessage License { get; set; }

        /// <summary>
        /// Cache keyed by node type; this file only creates the empty dictionary in the
        /// constructor.
        /// </summary>
        internal Dictionary<Type, List<ISObject.ISObjectProperty>> ISObjectPropertiesByType { get; set; }

        [DoNotSerialize]
        public ISCamera HotCamera { get; set; }

        [DoNotSerialize]
        public ISMonitor HotMonitor { get; set; }

        [DoNotSerialize]
        public ISKeyboard HotKeyboard { get; set; }

        [DoNotSerialize]
        public ISPreset HotPreset { get; set; }

        /// <summary>
        /// Leaves the tree empty. CreateChildren builds a default tree, while a deserialized
        /// project needs CreateRoots to fill its cached roots.
        /// </summary>
        public ISProject()
        {
            ObjectArray = new List<ISObject>();
            ISObjectPropertiesByType = new Dictionary<Type, List<ISObject.ISObjectProperty>>();
        }

        public ISProject(string name)
            : this()
        {
            Name = name;
        }

        #region Root Object Handling

        /// <summary>
        /// Reads every public property of ISProject whose name starts with "Root" by reflection and
        /// yields its value as an ISObject. A root not yet set yields null. Reflection does not
        /// promise a fixed property order, so callers should not rely on the order.
        /// </summary>
        public IEnumerable<ISObject> Roots()
        {
            PropertyInfo[] properties = typeof(ISProject).GetProperties();
            foreach(PropertyInfo property in properties)
                if(property.Name.StartsWith("Root"))
                    yield return property.GetValue(this, null) as ISObject;
        }

        /// <summary>
        /// Compares by reference against the cached roots, so a root-like node that is not cached,
        /// for example before CreateRoots, returns false.
        /// </summary>
        public bool IsRoot(ISObject node)
        {
            foreach(ISObject rootNode in Roots())
                if (node == rootNode)
                    return true;
            return false;
        }

        #endregion

        #region IDs

        /// <summary>
        /// Frees the IDs of a node and its whole subtree. Children are cleared first by recursion,
        /// then the node's own slot is set to null, so GetNextAvailableID can reuse them. A null
        /// argument does nothing. An ID at or past ObjectArray.Count makes the list indexer throw.
        /// </summary>
        public void RemoveObjIDFromArray(ISObject remove)
        {
            if (remove != null)
            {
                for (int childIndex = 0; childIndex < remove.Count; childIndex++)
                {
                    ISObject child = remove[childIndex];
                    RemoveObjIDFromArray(child);
                }

                ObjectArray[(int)remove.ID] = null;
            }
        }

        /// <summary>
        /// Convenience overload that collects any duplicate-ID messages in a list nobody reads.
        /// </summary>
        public void AddObjIDToArray(ISObject add)
        {
            List<string> errorStrings = new List<string>();
            AddObjIDToArray(add, errorStrings);
        }

        /// <summary>
        /// Registers a node and its subtree under the IDs they already carry. If a different node
        /// holds the slot, a "Duplicate ID" line naming both nodes goes into errorStrings (when
        /// non-null) and the slot is left unchanged. Registering the same node again just rewrites
        /// its own slot.
        /// </summary>
        public void AddObjIDToArray(ISObject add, List<string> errorStrings)
        {
            // Grows capacity ahead of the padding loop, with 1024 slots of headroom. For example,
            // ID 5000 with capacity 4096 sets capacity to 6024.
            if (add.ID > ObjectArray.Capacity)
                ObjectArray.Capacity = (int)add.ID + 1024;

            if (add.ID < ObjectArray.Count && ObjectArray[(int)add.ID] != null && ObjectArray[(int)add.ID] != add)
            {
                if (errorStrings != null)
                    errorStrings.Add("Duplicate ID: " + add.ReferenceName + " and " + ObjectArray[(int)add.ID].ReferenceName);
            }
            else
            {
                // make sure the ObjectArray is big enough to hold the ID
                while (ObjectArray.Count <= add.ID)
                    ObjectArray.Add(null);
                ObjectArray[(int)add.ID] = add;
            }

            // Children are visited even when the parent was a duplicate, so one conflict does not
            // hide others deeper in the subtree.
            for (int childIndex = 0; childIndex < add.Count; childIndex++)
            {
                ISObject child = add[childIndex];
                AddObjIDToArray(child, errorStrings);
            }
        }

        /// <summary>
        /// Returns the lowest free ID: the first null slot, or Count when there is none. Slots [A,
        /// null, B] give 1 and [A, B] give 2. The ID is not reserved, so two calls with no
        /// assignment between them return the same value.
        /// </summary>
        public uint GetNextAvailableID()
        {
            uint nextID;
            for (uint index = 0; index < ObjectArray.Count; index++)
                if (ObjectArray[(int)index] == null)
                    return index;
            nextID = (uint)ObjectArray.Count;
            // When the list is full, capacity grows by 1024 so the append that follows does not
            // reallocate.
            if (ObjectArray.Count == ObjectArray.Capacity)
                ObjectArray.Capacity += 1024;
            return nextID;
        }

        /// <summary>
        /// Assigns a fresh ID and registers the object. With setChildIDs, each child then gets its
        /// own fresh ID as well.
        /// </summary>
        public void SetObjID(ISObject setObj, bool setChildIDs)
        {
            // The fresh ID points either at a null slot or at Count, so the direct branches
            // overwrite an empty slot or append. The first branch goes through AddObjIDToArray
            // instead, which also registers any children under the IDs they already carry.
            setObj.ID = GetNextAvailableID();
            if (!setChildIDs)
                AddObjIDToArray(setObj);
            else if (setObj.ID < ObjectArray.Count)
                ObjectArray[(int)setObj.ID] = setObj;
            else
                ObjectArray.Add(setObj);

            // Children are numbered after their parent, depth-first. On a table with no gaps, a
            // node with one child that has one grandchild gets consecutive IDs, such as 10, 11 and
            // 12.
            if (setChildIDs)
            {
                for (int childIndex = 0; childIndex < setObj.Count; childIndex++)
                {
                    ISObject child = setObj[childIndex];
                    SetObjID(child, true);
                }
            }
        }
        #endregion

        #region Creation

        /// <summary>
        /// Restores the links that are not serialized for a node and its subtree: Project, Parent
        /// and Index. Index is the node's position in its parent, or 0 without a parent. The node
        /// must already be in its parent's children. Otherwise IndexOf gives -1, which the ushort
        /// cast turns into 65535.
        /// </summary>
        public void SetupNonSerializedMembers(ISObject parent, ISObject obj)
        {
            // Restore the non-serialized member variables
            obj.Project = this;
            obj.Parent = parent;
            // Restore the index for the object
            obj.Index = parent != null ? (ushort)parent.IndexOf(obj) : (ushort)0;
            // Fire the OnIndexChanged event so its up to date
            MethodInfo onIndexMethod = obj.GetType().GetMethod("OnIndexChanged");
            if (onIndexMethod != null)
                onIndexMethod.Invoke(obj, new object[] { }); // invoke with no parameters

            // Load up the children
            for (ushort childIndex = 0; childIndex < obj.Count; childIndex++)
            {
                SetupNonSerializedMembers(obj, obj[childIndex]);
            }
        }

        /// <summary>
        /// Attaches a new subtree under parent and returns it typed, so calls can be chained. The
        /// steps run in order: copy the parent's user level down the subtree, assign fresh IDs
        /// depth-first, append to the parent, restore Project, Parent and Index, and register
        /// external references. Index restoration must follow Add because it reads the child's
        /// position from the parent.
        /// </summary>
        public TChild AddChild<TChild>(ISObject parent, TChild child) where TChild : ISObject
        {
            SetAllUserLevel(child, parent.UserLevel);

            child.UserLevel = parent.UserLevel;
            SetObjID(child, true);

            parent.Add(child);
            SetupNonSerializedMembers(parent, child);

            // Runs last, once the child has an ID and is fully linked into the tree.
            child.AddExternalRefs();

            return child;
        }

        /// <summary>
        /// Creates a named placeholder whose PlaceholderType and data type are what
        /// FindPlaceholderOfType later matches on. It is attached through AddChild, so it gets an
        /// ID straight away.
        /// </summary>
        private ISPlaceholder AddPlaceholder(string name, PlaceholderType type, Type dataType, ISObject parent)
        {
            ISPlaceholder result = new ISPlaceholder(type, dataType);
            result.Name = name;
            AddChild(parent, result);
            return result;
        }

        /// <summary>
        /// Same pattern for special RTUs, which FindSpecialRTUOfType later finds by their
        /// SpecialRTUType among the direct children.
        /// </summary>
        private ISRTU AddSpecialRTU(SpecialRTUType specialRTUType, string name, ISObject parent)
        {
            ISRTU result = new ISRTU(specialRTUType);
            result.Name = name;
            AddChild(parent, result);
            return result;
        }

        #endregion

        /// <summary>
        /// Fills the cached Root_ properties from an existing tree. It mixes fixed positions, such
        /// as Root_Setup[12] and Children[1], with depth-first type searches, so it depends on the
        /// child order CreateChildren produces. If a node is missing, the positional lookups throw
        /// or yield null.
        /// </summary>
        public void CreateRoots()
        {
            // First cache the root roots
            Root_Setup = Children[0] as ISSetup;

            // Computer setup is the first child of setup; the searches below pass through it to
            // reach computers, drivers, routing levels and routing masks.
            Root_ComputerSetup = Root_Setup[0] as ISPlaceholder;
            Root_Computers = FindPlaceholderOfType(Root_Setup, PlaceholderType.Root, typeof(ISComputer));

            Root_Drivers = FindPlaceholderOfType(Root_Setup, PlaceholderType.Root, typeof(ISDriver));
            Root_RoutingLevels = FindPlaceholderOfType(Root_Setup, PlaceholderType.Root, typeof(ISRoutingLevel));
            Root_RoutingMasks = FindPlaceholderOfType(Root_Setup, PlaceholderType.Root, typeof(ISRoutingMask));
            Root_Databases = FindPlaceholderOfType(Root_Setup, PlaceholderType.Root, typeof(ISDatabase));
            Root_DistributionLists = FindPlaceholderOfType(Root_Setup, PlaceholderType.Root, typeof(ISDistributionList));

            // The documentation placeholder is a StaticRoot. Its application folder is child 0 and
            // its project folder child 1, the order CreateChildren adds them in.
            Root_Documentation = FindPlaceholderOfType(Root_Setup, PlaceholderType.StaticRoot, typeof(ISDocument));
            Root_ApplicationDocumentation = Root_Documentation[0] as ISPlaceholder;
            Root_ProjectDocumentation = Root_Documentation[1] as ISPlaceholder;

            // A Root placeholder with the event-formatter data type is the old form. On a fresh
            // tree both lines look at the same node, and the typed cast yields null until
            // UpgradeNecessaryCheck replaces it.
            Old_Root_EventFormatters = FindPlaceholderOfType(Root_Setup, PlaceholderType.Root, typeof(ISEventFormatter));
            Root_EventFormatters = Root_Setup[4] as ISEventFormatters;

            Root_IMLayouts = FindPlaceholderOfType(Root_Setup, PlaceholderType.Root, typeof(ISIMLayout));

            Root_Images = FindPlaceholderOfType(Root_Setup, PlaceholderType.StaticRoot, typeof(ISImage));
            Root_ApplicationImages = Root_Images[0] as ISPlaceholder;
            Root_ProjectImages = Root_Images[1] as ISPlaceholder;

            Root_Messages = FindPlaceholderOfType(Root_Setup, PlaceholderType.Root, typeof(ISMessage));

            Root_PopupQueues = FindPlaceholderOfType(Root_Setup, PlaceholderType.Root, typeof(ISPopupQueue));

            Root_Priorities = FindPlaceholderOfType(Root_Setup, PlaceholderType.Root, typeof(ISPriority));

            Root_Reports = FindPlaceholderOfType(Root_Setup, PlaceholderType.StaticRoot, typeof(ISReport));
            Root_ApplicationReports = Root_Reports[0] as ISPlaceholder;
            Root_ProjectReports = Root_Reports[1] as ISPlaceholder;

            Root_Sounds = FindPlaceholderOfType(Root_Setup, PlaceholderType.StaticRoot, typeof(ISSound));
            Root_ApplicationSounds = Root_Sounds[0] as ISPlaceholder;
            Root_ProjectSounds = Root_Sounds[1] as ISPlaceholder;

            // Position 12 of setup is User Setup in the order CreateChildren adds setup's
            // children.
            Root_UserSetup = Root_Setup[12] as ISPlaceholder;
            Root_UserLevels = FindPlaceholderOfType(Root_Setup, PlaceholderType.Root, typeof(ISUserLevel));
            Root_UserMasks = FindPlaceholderOfType(Root_Setup, PlaceholderType.Root, typeof(ISUserMask));
            Root_UserPrograms = FindPlaceholderOfType(Root_Setup, PlaceholderType.Root, typeof(ISUserProgram));
            Root_UserTemplates = FindPlaceholderOfType(Root_Setup, PlaceholderType.Root, typeof(ISUserTemplate));
            Root_Users = FindPlaceholderOfType(Root_Setup, PlaceholderType.Root, typeof(ISUser));
            Root_Voices = FindPlaceholderOfType(Root_Setup, PlaceholderType.Root, typeof(ISVoice));

            // The project's direct children are read by position: 1 constructs, 2 system layout, 3
            // cardholder control, 4 screen control. The explicit casts throw if another node type
            // sits there.
            Root_Constructs = (ISPlaceholder)Children[1];
            Root_ActionGroups = FindPlaceholderOfType(Root_Constructs, PlaceholderType.Root, typeof(ISActionGroup));
            // Alarm zones is the second constructs child, right after action groups.
            Root_AlarmZones = Root_Constructs[1] as ISAlarmZones;
            Root_APBZones = FindPlaceholderOfType(Root_Constructs, PlaceholderType.RootWithGroups, typeof(ISAPBZone));
            Root_CallStations = FindPlaceholderOfType(Root_Constructs, PlaceholderType.RootWithGroups, typeof(ISCallStation));
            // Special RTUs are looked up only among the direct children of constructs.
            Root_CustomScripts = FindSpecialRTUOfType(Root_Constructs, SpecialRTUType.CustomScripts);
            Root_Doors = FindPlaceholderOfType(Root_Constructs, PlaceholderType.Root, typeof(ISDoorConstructGroup));
            Root_InterlockGroups = FindPlaceholderOfType(Root_Constructs, PlaceholderType.RootWithGroups, typeof(ISInterlockGroup));
            Root_GuardTours = FindPlaceholderOfType(Root_Constructs, PlaceholderType.Root, typeof(ISGuardTour));
            Root_ScheduledEvents = FindSpecialRTUOfType(Root_Constructs, SpecialRTUType.ScheduledEvents);
            Root_SystemSchedules = FindSpecialRTUOfType(Root_Constructs, SpecialRTUType.SystemSchedules);
            Root_SystemTimePeriods = FindSpecialRTUOfType(Root_Constructs, SpecialRTUType.SystemTimePeriods);

            Root_SystemLayout = (ISPlaceholder)Children[2];

            Root_CardholderControl = (ISPlaceholder)Children[3];
            Root_AccessGroups = FindPlaceholderOfType(Root_CardholderControl, PlaceholderType.Root, typeof(ISAccessGroup));
            Root_Badges = FindPlaceholderOfType(Root_CardholderControl, PlaceholderType.Root, typeof(ISBadge));
            Root_CardDataScreens = FindPlaceholderOfType(Root_CardholderControl, PlaceholderType.Root, typeof(ISCardDataScreen));
            Root_CardholderGroups = FindPlaceholderOfType(Root_CardholderControl, PlaceholderType.Root, typeof(ISCardholderGroup));
            // Time zones is cardholder control's fifth child, after access groups, badges, card
            // data screens and cardholder groups. It is created with a null data type, so it is
            // taken by position.
            Root_TimeZones = (ISPlaceholder)Root_CardholderControl[4];
            Root_Holidays = FindPlaceholderOfType(Root_CardholderControl, PlaceholderType.Root, typeof(ISHolidayGroup));

            Root_ScreenControl = (ISPlaceholder)Children[4];
            Root_PopupScreens = FindPlaceholderOfType(Root_ScreenControl, PlaceholderType.RootWithGroups, typeof(ISPopupScreen));
            Root_ScreenLists = FindPlaceholderOfType(Root_ScreenControl, PlaceholderType.Root, typeof(ISScreenList));
            Root_Screens = FindPlaceholderOfType(Root_ScreenControl, PlaceholderType.RootWithGroups, typeof(ISScreen));
            Root_SharedScreenObjects = FindPlaceholderOfType(Root_ScreenControl, PlaceholderType.RootWithGroups, typeof(ISSharedScreenObject));
            Root_HoverText = FindPlaceholderOfType(Root_ScreenControl, PlaceholderType.RootWithGroups, typeof(ISHoverText));
        }

        /// <summary>
        /// Typed lookup by ID. It returns null when the ID is out of range, the slot is free, or
        /// the node has another type.
        /// </summary>
        public T FindNode<T>(uint id) where T : ISObject
        {
            return FindNodeByID(id) as T;
        }

        /// <summary>
        /// Direct index into ObjectArray, so the cost does not grow with the tree. IDs at or past
        /// Count return null.
        /// </summary>
        public ISObject FindNodeByID(UInt32 id)
        {
            if (id < ObjectArray.Count)
                return ObjectArray[(int)id];
            else
                return null;
        }

        /// <summary>
        /// Walks a colon-separated path of node names from the project's direct children downward.
        /// It returns the node named by the last segment, or null when any segment has no match. A
        /// leading "ProjectName:" is removed first, so on a project named P, "P:Constructs:Doors"
        /// returns the Doors placeholder under Constructs.
        /// </summary>
        public ISObject FindNodeByPath(string parentPath)
        {
            if (parentPath.StartsWith(Name + ":"))
                parentPath = parentPath.Substring(Name.Length + 1);
            string[] pathParts = parentPath.Split(":".ToCharArray());
            ISObject currentNode = null;
            // The loop condition stops at the first match, so among siblings with the same name
            // the earliest one wins; the inner loop below does the same with break.
            for (int childIndex = 0; currentNode == null && childIndex < this.Children.Count; childIndex++)
                if (this.Children[childIndex].Name == pathParts[0])
                    currentNode = this.Children[childIndex];
            if (currentNode == null)
                return null;
            ISObject parentNode = currentNode;
            for (int pathIndex = 1; pathIndex < pathParts.Length; pathIndex++)
            {
                currentNode = null;
                for (int childIndex = 0; currentNode == null && childIndex < parentNode.Count; childIndex++)
                    if (parentNode[childIndex].Name == pathParts[pathIndex])
                    {
                        currentNode = parentNode[childIndex];
                        break;
                    }
                if (currentNode == null)
                    return null;
                parentNode = currentNode;
            }
            return parentNode;
        }

        /// <summary>
        /// Records refObj under testObj when testObj's external references contain it, creating
        /// testObj's list on first use. With includeDescendants the test repeats for every node
        /// below refObj, so one list gathers each node of that subtree that testObj references.
        /// </summary>
        private void CheckAddRef(List<ISObject> refs, ISObject testObj, ISObject refObj, bool includeDescendants, Dictionary<ISObject, List<ISObject>> references)
        {
            if (refs.Contains(refObj))
            {
                List<ISObject> refList = null;
                if (references.ContainsKey(testObj))
                    refList = references[testObj];
                else
                {
                    refList = new List<ISObject>();
                    references[testObj] = refList;
                }
                refList.Add(refObj);
            }
            if (includeDescendants)
            {
                foreach (ISObject childObj in refObj)
                    CheckAddRef(refs, testObj, childObj, includeDescendants, references);
            }
        }

        /// <summary>
        /// Walks testObj's subtree. Each node's external references are gathered with
        /// GetRefExternals and matched against refObj, and against its descendants when asked.
        /// </summary>
        private void FindObjectsReferencing(ISObject testObj, ISObject refObj, bool includeDescendants, Dictionary<ISObject, List<ISObject>> references)
        {
            List<ISObject> refs = new List<ISObject>();
            testObj.GetRefExternals(refs, false);
            CheckAddRef(refs, testObj, refObj, includeDescendants, references);
            foreach (ISObject child in testObj)
                FindObjectsReferencing(child, refObj, includeDescendants, references);
        }

        /// <summary>
        /// Builds a map from each referencing node in the whole project to the nodes of refObj's
        /// subtree it references. The search starts at refObj.Project, so refObj must already
        /// belong to a project.
        /// </summary>
        private Dictionary<ISObject, List<ISObject>> FindAllObjReferencingDict(ISObject refObj, bool includeDescendants)
        {
            Dictionary<ISObject, List<ISObject>> references = new Dictionary<ISObject, List<ISObject>>();
            FindObjectsReferencing(refObj.Project, refObj, includeDescendants, references);
            return references;
        }

        /// <summary>
        /// Appends each node in testObj's subtree whose external references contain refObj.
        /// </summary>
        private void FindObjectsReferencing(ISObject testObj, ISObject refObj, List<ISObject> references)
        {
            List<ISObject> refs = new List<ISObject>();
            testObj.GetRefExternals(refs, false);
            if (refs.Contains(refObj))
                references.Add(testObj);
            foreach (ISObject child in testObj)
                FindObjectsReferencing(child, refObj, references);
        }

        /// <summary>
        /// Scans the whole project for nodes referencing refObj. With includeDescendants it scans
        /// again for each node below refObj, appending to the same list, so a node that references
        /// several of them appears once per match.
        /// </summary>
        private void FindObjectsReferencing(ISObject refObj, bool includeDescendants, List<ISObject> references)
        {
            FindObjectsReferencing(refObj.Project, refObj, references);
            if (includeDescendants)
            {
                foreach (ISObject childObj in refObj)
                    FindObjectsReferencing(childObj, includeDescendants, references);
            }
        }

        /// <summary>
        /// Returns the referencing nodes as a flat list in search order, with the repeats described
        /// above.
        /// </summary>
        public List<ISObject> FindAllObjectsReferencing(ISObject refObj, bool includeDescendants)
        {
            List<ISObject> references = new List<ISObject>();
            FindObjectsReferencing(refObj, includeDescendants, references);
            return references;
        }

        /// <summary>
        /// Builds a complete default project tree from nothing. The order of the AddChild calls
        /// sets the child positions that CreateRoots and UpgradeNecessaryCheck index into, so any
        /// insertion or reordering here must be matched there. The product string is used only as
        /// the name prefix of the first two badges.
        /// </summary>
        public void CreateChildren(String product = "CaldaVan")
        {
            // The project registers itself first, so it takes the first free ID (0 on an empty
            // table) before any child does. It has no children yet, so no other IDs are touched.
            SetObjID(this, false);
            Index = 0;
            Project = this;
            Parent = null;

            ISSetup setupRoot = new ISSetup();
            // Setup must be child 0, because MainDatabase and CreateRoots both read it from there.
            AddChild(this, setupRoot);

            var computerSetup = AddPlaceholder("Computer Setup", PlaceholderType.StaticRoot, null, setupRoot);

            var computers = AddPlaceholder("Computers", PlaceholderType.Root, typeof(ISComputer), computerSetup);
            ISComputer computer = new ISComputer();
            // One computer node is created, named after the local machine's host name from
            // Dns.GetHostName.
            computer.Name = Dns.GetHostName();
            AddChild(computers, computer);

            var drivers = AddPlaceholder("Drivers", PlaceholderType.Root, typeof(ISDriver), computerSetup);

            var routingLevels = AddPlaceholder("Routing Levels", PlaceholderType.Root, typeof(ISRoutingLevel), computerSetup);
            ISRoutingLevel rl = new ISRoutingLevel();
            rl.Name = "Level 1";
            AddChild(routingLevels, rl);

            var routingMasks = AddPlaceholder("Routing Masks", PlaceholderType.Root, typeof(ISRoutingMask), computerSetup);
            ISRoutingMask routingMask = new ISRoutingMask();
            routingMask.Name = "Default";
            AddChild(routingMasks, routingMask);

            var databases = AddPlaceholder("Databases", PlaceholderType.Root, typeof(ISDatabase), setupRoot);
            // The internal card database is built here because the card data screens further down
            // read their fields from its tables.
            ISDatabase internalDB = CreateCardDatabase(databases);

            var distributionLists = AddPlaceholder("Distribution Lists", PlaceholderType.Root, typeof(ISDistributionList), setupRoot);

            var documentation = AddPlaceholder("Documentation", PlaceholderType.StaticRoot, typeof(ISDocument), setupRoot);
            var applicationDocs = AddPlaceholder("Application Documentation", PlaceholderType.StaticRoot, typeof(ISDocument), documentation);
            var projectDocs = AddPlaceholder("Project Documentation", PlaceholderType.StaticRoot, typeof(ISDocument), documentation);

            // Created as an old-style placeholder. The UpgradeNecessaryCheck call at the end of
            // this method turns it into an ISEventFormatters node.
            var eventFormatters = AddPlaceholder("Event Formatters", PlaceholderType.Root, typeof(ISEventFormatter), setupRoot);

            var images = AddPlaceholder("Images", PlaceholderType.StaticRoot, typeof(ISImage), setupRoot);
            var applicationImages = AddPlaceholder("Application Images", PlaceholderType.StaticRoot, typeof(ISImage), images);
            var projectImages = AddPlaceholder("Project Images", PlaceholderType.StaticRoot, typeof(ISImage), images);

            var messages = AddPlaceholder("Messages", PlaceholderType.Root, typeof(ISMessage), setupRoot);

            var popupQueues = AddPlaceholder("Popup Queues", PlaceholderType.Root, typeof(ISPopupQueue), setupRoot);

            var priorities = AddPlaceholder("Priorities", PlaceholderType.Root, typeof(ISPriority), setupRoot);
            // The None priority is created unconditionally; the four further levels depend on the
            // company name ProductInfo reports.
            AddChild(priorities, new ISPriority("None", Colors.Black, null, true, false, false));
            if (ProductInfo.Current.CompanyName != "Brineno")
            {
                AddChild(priorities, new ISPriority("Low", Colors.Green, null, true, false, false));
                AddChild(priorities, new ISPriority("Medium", Colors.Magenta, null, true, false, false));
                AddChild(priorities, new ISPriority("High", Colors.Red, null, true, false, false));
                AddChild(priorities, new ISPriority("Emergency", Colors.Red, null, true, false, false));
            }

            var reports = AddPlaceholder("Reports", PlaceholderType.StaticRoot, typeof(ISReport), setupRoot);
            var applicationReports = AddPlaceholder("Application Reports", PlaceholderType.StaticRoot, typeof(ISReport), reports);
            var projectReports = AddPlaceholder("Project Reports", PlaceholderType.StaticRoot, typeof(ISReport), reports);

            var sounds = AddPlaceholder("Sounds", PlaceholderType.StaticRoot, typeof(ISSound), setupRoot);
            var applicationSounds = AddPlaceholder("Application Sounds", PlaceholderType.StaticRoot, typeof(ISSound), sounds);
            var projectSounds = AddPlaceholder("Project Sounds", PlaceholderType.StaticRoot, typeof(ISSound), sounds);

            var userPrograms = AddPlaceholder("User Programs", PlaceholderType.Root, typeof(ISUserProgram), setupRoot);

            var userSetup = AddPlaceholder("User Setup", PlaceholderType.StaticRoot, null, setupRoot);

            var imLayouts = AddPlaceholder("Information Manager Layouts", PlaceholderType.Root, typeof(ISIMLayout), userSetup);
            ISIMLayout imLayout = new ISIMLayout();
            imLayout.Name = "Default";
            AddChild(imLayouts, imLayout);

            // The four user levels must exist before the masks and templates below, which
            // reference them.
            var userLevels = AddPlaceholder("User Levels", PlaceholderType.Root, typeof(ISUserLevel), userSetup);
            ISUserLevel allAccess = new ISUserLevel();
            allAccess.Name = "All Access";
            AddChild(userLevels, allAccess);

            ISUserLevel ulOperator = new ISUserLevel();
            ulOperator.Name = "Operator";
            AddChild(userLevels, ulOperator);

            ISUserLevel ulSupervisor = new ISUserLevel();
            ulSupervisor.Name = "Supervisor";
            AddChild(userLevels, ulSupervisor);

            ISUserLevel ulAdministrator = new ISUserLevel();
            ulAdministrator.Name = "Administrator";
            AddChild(userLevels, ulAdministrator);

            var userMasks = AddPlaceholder("User Masks", PlaceholderType.Root, typeof(ISUserMask), userSetup);
            ISUserMask defaultMask = new ISUserMask();
            defaultMask.Name = "Default";
            // Each mask lists every level up to its own. The default mask holds only All Access;
            // the administrator mask holds all four.
            defaultMask.ConditionalUserLevels.Add(new ConditionalUserLevel(allAccess));
            AddChild(userMasks, defaultMask);

            ISUserMask operatorMask = new ISUserMask();
            operatorMask.Name = "Operator";
            operatorMask.ConditionalUserLevels.Add(new ConditionalUserLevel(allAccess));
            operatorMask.ConditionalUserLevels.Add(new ConditionalUserLevel(ulOperator));
            AddChild(userMasks, operatorMask);

            ISUserMask supervisorMask = new ISUserMask();
            supervisorMask.Name = "Supervisor";
            supervisorMask.ConditionalUserLevels.Add(new ConditionalUserLevel(allAccess));
            supervisorMask.ConditionalUserLevels.Add(new ConditionalUserLevel(ulOperator));
            supervisorMask.ConditionalUserLevels.Add(new ConditionalUserLevel(ulSupervisor));
            AddChild(userMasks, supervisorMask);

            ISUserMask administratorMask = new ISUserMask();
            administratorMask.Name = "Administrator";
            administratorMask.ConditionalUserLevels.Add(new ConditionalUserLevel(allAccess));
            administratorMask.ConditionalUserLevels.Add(new ConditionalUserLevel(ulOperator));
            administratorMask.ConditionalUserLevels.Add(new ConditionalUserLevel(ulSupervisor));
            administratorMask.ConditionalUserLevels.Add(new ConditionalUserLevel(ulAdministrator));
            AddChild(userMasks, administratorMask);

            var userTemplates = AddPlaceholder("User Templates", PlaceholderType.Root, typeof(ISUserTemplate), userSetup);

            var users = AddPlaceholder("Users", PlaceholderType.Root, typeof(ISUser), userSetup);

            var voices = AddPlaceholder("Voices", PlaceholderType.Root, typeof(ISVoice), userSetup);

            // Constructs children are added in a fixed order: action groups, alarm zones, APB
            // zones, call stations, custom scripts, doors and so on. CreateRoots reads alarm zones
            // at index 1 and UpgradeNecessaryCheck reads doors at index 5.
            var constructsRoot = AddPlaceholder("Constructs", PlaceholderType.StaticRoot, null, this);
            var actionGroups = AddPlaceholder("Action Groups", PlaceholderType.Root, typeof(ISActionGroup), constructsRoot);
            var alarmZones = new ISAlarmZones();
            AddChild(constructsRoot, alarmZones);
            var apbZones = AddPlaceholder("APB Zones", PlaceholderType.RootWithGroups, typeof(ISAPBZone), constructsRoot);
            var callStations = AddPlaceholder("Call Stations", PlaceholderType.RootWithGroups, typeof(ISCallStation), constructsRoot);
            var customScriptsRTU = AddSpecialRTU(SpecialRTUType.CustomScripts, "Custom Scripts", constructsRoot);
            var doorConstructs = AddPlaceholder("Doors", PlaceholderType.Root, typeof(ISDoorConstructGroup), constructsRoot);
            var guardTours = AddPlaceholder("Guard Tours", PlaceholderType.Root, typeof(ISGuardTour), constructsRoot);
            var interlockGroups = AddPlaceholder("Interlock Groups", PlaceholderType.RootWithGroups, typeof(ISInterlockGroup), constructsRoot);
            var scheduledEventsRTU = AddSpecialRTU(SpecialRTUType.ScheduledEvents, "Scheduled Events", constructsRoot);
            var systemSchedulesRTU = AddSpecialRTU(SpecialRTUType.SystemSchedules, "System Schedules", constructsRoot);
            var systemTimePeriodsRTU = AddSpecialRTU(SpecialRTUType.SystemTimePeriods, "System Time Periods", constructsRoot);

            // System layout gets one site with one area. Each is made by its parent's CreateChild,
            // cast to ISSite or ISArea, and attached with AddChild so it gets an ID.
            var layoutRoot = AddPlaceholder("System Layout", PlaceholderType.Root, typeof(ISSite), this);
            var site = AddChild(layoutRoot, layoutRoot.CreateChild("Corporate Headquarters")) as ISSite;
            var area = AddChild(site, site.CreateChild("Area")) as ISArea;

            // Cardholder control children are positional as well. UpgradeNecessaryCheck expects
            // access groups at index 0, and CreateRoots expects time zones at index 4.
            var cardholderRoot = AddPlaceholder("Cardholder Control", PlaceholderType.StaticRoot, null, this);
            var accessGroups = AddPlaceholder("Access Groups", PlaceholderType.Root, typeof(ISAccessGroup), cardholderRoot);

            var badges = AddPlaceholder("Badges", PlaceholderType.Root, typeof(ISBadge), cardholderRoot);

            var cardDataScreens = AddPlaceholder("Card Data Screens", PlaceholderType.Root, typeof(ISCardDataScreen), cardholderRoot);
            // Card Data becomes screen 0 and Vehicle Data screen 1. A third screen is added only
            // for one company name, and the users and templates below read index 2 under the same
            // test.
            AddChild(cardDataScreens, CreateCardDataScreen(internalDB));
            AddChild(cardDataScreens, CreateVehicleDataScreen(internalDB));
            if(ProductInfo.Current.CompanyName == ("PCSC"))
                AddChild(cardDataScreens, CreatePCSCAdvAccessScreen(internalDB));

            var cardholderGroups = AddPlaceholder("Cardholder Groups", PlaceholderType.Root, typeof(ISCardholderGroup), cardholderRoot);

            var timeZonesRoot = AddPlaceholder("Time Zones", PlaceholderType.StaticRoot, null, cardholderRoot);

            // Two empty holiday groups are created as defaults.
            var holidayGroups = AddPlaceholder("Holiday Groups", PlaceholderType.Root, typeof(ISHolidayGroup), cardholderRoot);
            ISHolidayGroup noHolidays = new ISHolidayGroup();
            noHolidays.Name = "No Holidays";
            AddChild(holidayGroups, noHolidays);
            ISHolidayGroup allHolidays = new ISHolidayGroup();
            allHolidays.Name = "All Holidays";
            AddChild(holidayGroups, allHolidays);

            // Screen control children are positional too: shared screen objects must end up at
            // index 3 for UpgradeNecessaryCheck.
            var screenControl = AddPlaceholder("Screen Control", PlaceholderType.StaticRoot, null, this);
            var popupScreens = AddPlaceholder("Popup Screens", PlaceholderType.RootWithGroups, typeof(ISPopupScreen), screenControl);
            var screenLists = AddPlaceholder("Screen Lists", PlaceholderType.Root, typeof(ISScreenList), screenControl);
            var screens = AddPlaceholder("Screens", PlaceholderType.RootWithGroups, typeof(ISScreen), screenControl);
            // The default screen group holds a 1024 by 768 LeadIn screen. The master user and
            // every template use it as their default logon screen.
            var defaultScreens = AddPlaceholder("Default Screen Group", PlaceholderType.Group, typeof(ISScreen), screens);
            ISScreen leadInScreen = new ISScreen();
            leadInScreen.Name = "LeadIn";
            leadInScreen.Width = 1024;
            leadInScreen.Height = 768;
            AddChild(defaultScreens, leadInScreen);

            ISScreenObject leadInTitlePad = new ISScreenObject();
            leadInTitlePad.Name = "Title Pad";
            leadInTitlePad.Style = ScreenObjectStyle.Button;
            leadInTitlePad.SetRectRegion(162, 21, 700, 196);
            // Only the first state of the title pad is styled, with raised double borders, a
            // gradient fill and a bold 28-point white label.
            ObjectState state = leadInTitlePad.States[0];
            state.Name = "Off";
            state.OutsideBorderWidth = 2;
            state.IsOutsideRaised = true;
            state.InsideBorderWidth = 2;
            state.IsInsideRaised = true;
            state.FillStyle = FillStyles.GradientFill;
            state.HighlightColor = Color.FromArgb(255, 0, 54, 108);
            state.ShadowColor = Colors.White;
            state.GradientStyle = GradientStyles.VerticalTriBand;
            state.InteriorColor = Colors.Blue;
            state.GradientColor = Color.FromArgb(255, 0, 0, 56);
            state.Label = "Integration Software Platform" + Environment.NewLine + "Lead In Screen";
            state.LabelColor = Colors.White;
            state.LabelFont = new TextFormat("Arial", FontStyles.Normal, FontWeights.Bold, FontStretches.Normal, 28.0, false, false);
            AddChild(leadInScreen, leadInTitlePad);

            var sharedScreenObjects = AddPlaceholder("Shared Screen Objects", PlaceholderType.RootWithGroups, typeof(ISSharedScreenObject), screenControl);
            var hoverTexts = AddPlaceholder("Hover Texts", PlaceholderType.RootWithGroups, typeof(ISHoverText), screenControl);

            // The master user gets the administrator level, the LeadIn screen, the default layout,
            // the Card Data page and a set of design, access management, hardware configuration
            // and scheduled event view options.
            ISUser masterUser = new ISUser();
            masterUser.Name = "master";
            masterUser.Password = "m";
            masterUser.UserLevel = ulAdministrator;
            masterUser.DefaultLogon.Screen = leadInScreen;
            masterUser.DefaultLogon.IMLayout = imLayout;
            masterUser.CardPages.Add(cardDataScreens[0] as ISCardDataScreen);
            if (ProductInfo.Current.CompanyName == ("PCSC"))
                masterUser.CardPages.Add(cardDataScreens[2] as ISCardDataScreen);
            masterUser.SetViewOption(UserViewOptions.Design, true);
            masterUser.SetViewOption(UserViewOptions.DesignUserMaint, true);
            masterUser.SetViewOption(UserViewOptions.AccessManagement, true);
            masterUser.SetViewOption(UserViewOptions.AccessManagementTokenAdd, true);
            masterUser.SetViewOption(UserViewOptions.AccessManagementTokenDelete, true);
            masterUser.SetViewOption(UserViewOptions.AccessManagementTokenEdit, true);
            masterUser.SetViewOption(UserViewOptions.AccessManagementTokenAccess, true);
            masterUser.SetViewOption(UserViewOptions.AccessManagementTokenBadge, true);
            masterUser.SetViewOption(UserViewOptions.AccessManagementHolidayMaint, true);
            masterUser.SetViewOption(UserViewOptions.AccessManagementTimeZoneMaint, true);
            masterUser.SetViewOption(UserViewOptions.AccessManagementAccessSetMaint, true);
            masterUser.SetViewOption(UserViewOptions.HardwareManagementConfig, true);
            masterUser.SetViewOption(UserViewOptions.ScheduledEvents, true);
            masterUser.SetViewOption(UserViewOptions.ScheduledEventsConfig, true);
            AddChild(users, masterUser);

            // The administrator template carries the same level, logon settings, card pages and
            // view options as the master user.
            ISUserTemplate administratorTemplate = new ISUserTemplate();
            administratorTemplate.Name = "Administrator";
            administratorTemplate.UserLevel = ulAdministrator;
            administratorTemplate.DefaultLogon.Screen = leadInScreen;
            administratorTemplate.DefaultLogon.IMLayout = imLayout;
            administratorTemplate.CardPages.Add(cardDataScreens[0] as ISCardDataScreen);
            if (ProductInfo.Current.CompanyName == ("PCSC"))
                administratorTemplate.CardPages.Add(cardDataScreens[2] as ISCardDataScreen);
            administratorTemplate.SetViewOption(UserViewOptions.Design, true);
            administratorTemplate.SetViewOption(UserViewOptions.DesignUserMaint, true);
            administratorTemplate.SetViewOption(UserViewOptions.AccessManagement, true);
            administratorTemplate.SetViewOption(UserViewOptions.AccessManagementTokenAdd, true);
            administratorTemplate.SetViewOption(UserViewOptions.AccessManagementTokenDelete, true);
            administratorTemplate.SetViewOption(UserViewOptions.AccessManagementTokenEdit, true);
            administratorTemplate.SetViewOption(UserViewOptions.AccessManagementTokenAccess, true);
            administratorTemplate.SetViewOption(UserViewOptions.AccessManagementTokenBadge, true);
            administratorTemplate.SetViewOption(UserViewOptions.AccessManagementHolidayMaint, true);
            administratorTemplate.SetViewOption(UserViewOptions.AccessManagementTimeZoneMaint, true);
            administratorTemplate.SetViewOption(UserViewOptions.AccessManagementAccessSetMaint, true);
            administratorTemplate.SetViewOption(UserViewOptions.HardwareManagementConfig, true);
            administratorTemplate.SetViewOption(UserViewOptions.ScheduledEvents, true);
            administratorTemplate.SetViewOption(UserViewOptions.ScheduledEventsConfig, true);
            AddChild(userTemplates, administratorTemplate);

            // The operator template sets no view options and adds the operator mask to its default
            // logon. The supervisor template below uses the supervisor mask and only access
            // management and scheduled event options.
            ISUserTemplate operatorTemplate = new ISUserTemplate();
            operatorTemplate.Name = "Operator";
            operatorTemplate.UserLevel = ulAdministrator;
            operatorTemplate.DefaultLogon.Screen = leadInScreen;
            operatorTemplate.DefaultLogon.IMLayout = imLayout;
            operatorTemplate.DefaultLogon.UserMask = operatorMask;
            operatorTemplate.CardPages.Add(cardDataScreens[0] as ISCardDataScreen);
            if (ProductInfo.Current.CompanyName == ("PCSC"))
                operatorTemplate.CardPages.Add(cardDataScreens[2] as ISCardDataScreen);
            AddChild(userTemplates, operatorTemplate);

            ISUserTemplate supervisorTemplate = new ISUserTemplate();
            supervisorTemplate.Name = "Supervisor";
            supervisorTemplate.UserLevel = ulAdministrator;
            supervisorTemplate.DefaultLogon.Screen = leadInScreen;
            supervisorTemplate.DefaultLogon.IMLayout = imLayout;
            supervisorTemplate.DefaultLogon.UserMask = supervisorMask;
            supervisorTemplate.CardPages.Add(cardDataScreens[0] as ISCardDataScreen);
            if (ProductInfo.Current.CompanyName == ("PCSC"))
                supervisorTemplate.CardPages.Add(cardDataScreens[2] as ISCardDataScreen);
            supervisorTemplate.SetViewOption(UserViewOptions.AccessManagement, true);
            supervisorTemplate.SetViewOption(UserViewOptions.AccessManagementTokenAdd, true);
            supervisorTemplate.SetViewOption(UserViewOptions.AccessManagementTokenDelete, true);
            supervisorTemplate.SetViewOption(UserViewOptions.AccessManagementTokenEdit, true);
            supervisorTemplate.SetViewOption(UserViewOptions.AccessManagementTokenAccess, true);
            supervisorTemplate.SetViewOption(UserViewOptions.AccessManagementTokenBadge, true);
            supervisorTemplate.SetViewOption(UserViewOptions.AccessManagementHolidayMaint, true);
            supervisorTemplate.SetViewOption(UserViewOptions.AccessManagementTimeZoneMaint, true);
            supervisorTemplate.SetViewOption(UserViewOptions.AccessManagementAccessSetMaint, true);
            supervisorTemplate.SetViewOption(UserViewOptions.AccessManagementPhotoMaint, true);
            supervisorTemplate.SetViewOption(UserViewOptions.ScheduledEvents, true);
            AddChild(userTemplates, supervisorTemplate);

            // Roots must be cached at this point. CreateBadges reads Project.Root_Images, and the
            // company-specific block below reads several Root_ properties.
            CreateRoots();

            string productDir = ProductInfo.Current.InstallPath;

            // Application folders are filled from subdirectories of the install path. A missing
            // directory is caught inside each method and leaves that folder empty.
            AddProductImages(applicationImages, new DirectoryInfo(Path.Combine(productDir, "Images")));
            AddProductSounds(applicationSounds, new DirectoryInfo(Path.Combine(productDir, "Sounds")));
            AddProductDocumentation(applicationDocs, new DirectoryInfo(Path.Combine(productDir, "Documentation")));
            AddProductReports(applicationReports, new DirectoryInfo(Path.Combine(productDir, "Reports")));

            // Badges are built after the image import because their backgrounds are looked up by
            // file name in the image tree that the import just filled.
            var badgesRoot = Root_Badges as ISPlaceholder;
            List<ISBadge> badgeList = CreateBadges(product);
            foreach (ISBadge badge in badgeList)
                AddChild(badgesRoot, badge);

            // For one company name the tree is trimmed and extended: multi-ID is turned off, three
            // roots are hidden, priorities and users are reconfigured, the title pad is removed,
            // six priorities with sounds are added and a hover text group is created.
            if (ProductInfo.Current.CompanyName == "Brineno")
            {
                setupRoot.MultiID = false;

                setupRoot.HiddenRoots.Add(new RootHidden(Root_CardholderControl, true));
                setupRoot.HiddenRoots.Add(new RootHidden(Root_Constructs, true));
                setupRoot.HiddenRoots.Add(new RootHidden(Root_Messages, true));

                // At this point the priorities root holds only the None priority, since the other
                // four were skipped under the same company test.
                foreach (ISPriority priority in Root_Priorities)
                {
                    priority.PlayForAnyAlarm = true;
                    priority.PlayWhenHigherPriorityExist = true;
                }

                foreach (ISUser user in Root_Users)
                {
                    user.SetViewOption(UserViewOptions.Accutech, true);
                    user.SetViewOption(UserViewOptions.Live, false);
                    user.SetViewOption(UserViewOptions.AccessManagement, false);
                    user.SetViewOption(UserViewOptions.ScheduledEvents, false);
                    user.SetViewOption(UserViewOptions.Reporting, false);
                    user.SetViewOption(UserViewOptions.Activity, false);
                    user.DefaultLogon.View = ViewTypeEnum.AccutechView;
                    user.DefaultLogon.IMVisible = false;
                }

                // Root_Screens[0][0][0] is the Default Screen Group's LeadIn screen's first child,
                // the Title Pad. It is deleted, and references to it are stripped as well.
                DeleteNode(Root_Screens[0][0][0]);

                // The sounds are looked up in an application sound subfolder named after the
                // company, so they are found only if the install path's Sounds directory has that
                // subfolder.
                ISPlaceholder brinenoSounds = Root_ApplicationSounds.FindChild<ISPlaceholder>("Brineno", true);
                ISSound batteryLowSound = brinenoSounds.FindChild<ISSound>("battery low.wav", true);
                ISSound supervisorAlarm = brinenoSounds.FindChild<ISSound>("supervisor alarm.wav", true);
                ISSound loiterAlarm = brinenoSounds.FindChild<ISSound>("loiter alarm.wav", true);
                ISSound doorAjarAlarm = brinenoSounds.FindChild<ISSound>("door ajar.wav", true);
                ISSound doorAlarm = brinenoSounds.FindChild<ISSound>("door alarm.wav", true);
                ISSound bandAlarm = brinenoSounds.FindChild<ISSound>("band alarm.wav", true);

                AddChild(Root_Priorities, new ISPriority("Low Battery", Colors.Black, batteryLowSound, true, true, true));
                AddChild(Root_Priorities, new ISPriority("Supervision", Colors.Black, supervisorAlarm, true, true, true));
                AddChild(Root_Priorities, new ISPriority("Loiter", Colors.Black, loiterAlarm, true, true, true));
                AddChild(Root_Priorities, new ISPriority("Ajar", Colors.Black, doorAjarAlarm, true, true, true));
                AddChild(Root_Priorities, new ISPriority("Exit", Colors.Magenta, doorAlarm, true, true, true));
                AddChild(Root_Priorities, new ISPriority("Band Removal", Colors.Red, bandAlarm, true, true, true));

                // The group and its hover text are made by each parent's CreateChild and then
                // attached with AddChild, which gives them IDs and links.
                var hoverTextGroup = hoverTexts.CreateChild() as ISPlaceholder;
                hoverTextGroup.Name = "Brineno Hover Text Group";
                AddChild(hoverTexts, hoverTextGroup);
                var hoverText = hoverTextGroup.CreateChild() as ISHoverText;
                hoverText.Name = "Brineno";
                hoverText.HeaderStyle = HeaderStyles.Name;
                hoverText.BodyStyle = BodyStyles.None;
                hoverText.ShowExtra = true;
                AddChild(hoverTextGroup, hoverText);
            }

            // Every node reachable from the project, the project included, ends up with the All
            // Access level, replacing the parent levels that AddChild copied down.
            SetAllUserLevel(this, allAccess);
            // Runs the upgrade pass on the new tree. Among other steps, it converts the
            // event-formatter placeholder and pads priorities when fewer than five exist.
            CheckForUpgradeNecessary();
        }

        /// <summary>
        /// Builds a labelled field editor from a database field. AutoCreate returns a frame whose
        /// child 0 is the label and child 1 the control. The label takes labelWidth, and the
        /// control fills the rest after a 10-unit gap and a 5-unit right margin: labelWidth 65 and
        /// totalWidth 250 give a control at left 75 with width 170. OffsetObject then moves the
        /// whole frame by (left, top).
        /// </summary>
        private ISScreenObject CreateScreenObject(ISDBField field, String label, int left, int top, int labelWidth, int totalWidth)
        {
            ISScreenObject frameObject = field.AutoCreate<ISScreenObject>();
            frameObject.Width = totalWidth;
            frameObject.Name = label;
            frameObject.States[0].InteriorColor = Colors.White;
            frameObject.States[0].FillStyle = FillStyles.NoFill;

            // Handle the label
            ISScreenObject labelObject = (ISScreenObject)frameObject[0];
            labelObject.Width = labelWidth;
            labelObject.States[0].Label = label + ":";
            labelObject.States[0].LabelHorizJust = System.Windows.HorizontalAlignment.Right;
            labelObject.States[0].InteriorColor = Colors.White;

            // Handle the control
            ISScreenObject controlObject = (ISScreenObject)frameObject[1];
            controlObject.Left = labelWidth + 10;
            controlObject.Width = (totalWidth - labelWidth) - 15;
            // Every field except Card Format gets a bold 10-point control font.
            if(field.Name != "Card Format") controlObject.States[0].LabelFont =
                    new TextFormat("MS Sans Serif", null, FontWeights.Bold, null, 10.0, false, false);

            OffsetObject(frameObject, left, top);

            return frameObject;
        }

        /// <summary>
        /// Builds the default 500 by 430 Card Data screen with four framed groups: photo,
        /// cardholder fields, card fields and activation dates. Cardholder fields come from the
        /// AllPersonnel table of the database argument; card fields come from CardToken of
        /// MainDatabase. Two flags reshape the card group: one set from the product name and one
        /// from the company name.
        /// </summary>
        public ISCardDataScreen CreateCardDataScreen(ISDatabase database)
        {
            bool mascStyle = ProductInfo.Current.ProductName == "MASC";
            TextFormat labelFormat1 = new TextFormat("Arial", FontStyles.Normal, FontWeights.Bold, FontStretches.Normal, 9.0, false, false);

            ISCardDataScreen cardScreen = new ISCardDataScreen();
            cardScreen.Name = "Card Data";
            cardScreen.Width = 500;
            cardScreen.Height = 430;
            cardScreen.BackgroundColor = Colors.White;

            ISScreenObject cardholderImage = new ISScreenObject();
            cardholderImage.Name = "Cardholder Image";
            cardholderImage.Style = ScreenObjectStyle.RoundedRect;
            cardholderImage.SetRectRegion(6, 13, 210, 156);
            cardholderImage.States[0].FillStyle = FillStyles.NoFill;
            cardholderImage.States[0].OutsideBorderWidth = 1;
            cardholderImage.States[0].HighlightColor = Color.FromRgb(0, 0, 128);
            ISScreenObject cardholderImageLabel = new ISScreenObject();
            cardholderImageLabel.Name = "Label";
            cardholderImageLabel.Style = ScreenObjectStyle.Rectangle;
            cardholderImageLabel.States[0].InteriorColor = Colors.White;
            cardholderImageLabel.States[0].OutsideBorderWidth = 0;
            cardholderImageLabel.States[0].Label = "Cardholder Image";
            cardholderImageLabel.States[0].LabelFont = labelFormat1.Clone();
            cardholderImageLabel.SetRectRegion(13, 3, 115, 19);
            cardholderImage.Add(cardholderImageLabel);

            // The table and field names used here match the names CreateCardDatabaseChildren
            // gives, such as "AllPersonnel" and "photo".
            ISDBTable peopleTable = database.GetTable("AllPersonnel");
            ISDBFieldControl cardholderImageControl = new ISDBFieldControl
            {
                Name = "Photo",
                DBField = peopleTable.GetField("photo")
            };
            cardholderImageControl.SetRectRegion(42, 25, 135, 135);
            cardholderImage.Add(cardholderImageControl);
            cardScreen.Add(cardholderImage);

            ISScreenObject cardholderData = new ISScreenObject();
            cardholderData.Name = "Cardholder Data";
            cardholderData.Style = ScreenObjectStyle.RoundedRect;
            cardholderData.SetRectRegion(226, 13, 267, 320);
            // The other group frames copy the photo frame's fill, border width and highlight
            // colour, so all four frames look alike.
            cardholderData.States[0].FillStyle = cardholderImage.States[0].FillStyle;
            cardholderData.States[0].OutsideBorderWidth = cardholderImage.States[0].OutsideBorderWidth;
            cardholderData.States[0].HighlightColor = cardholderImage.States[0].HighlightColor;
            ISScreenObject cardholderDataLabel = new ISScreenObject();
            cardholderDataLabel.Name = "Label";
            cardholderDataLabel.Style = ScreenObjectStyle.Rectangle;
            cardholderDataLabel.States[0].InteriorColor = Colors.White;
            cardholderDataLabel.States[0].OutsideBorderWidth = 0;
            cardholderDataLabel.States[0].Label = "Cardholder Data";
            cardholderDataLabel.States[0].LabelFont = labelFormat1.Clone();
            cardholderDataLabel.SetRectRegion(235, 3, 105, 19);
            cardholderData.Add(cardholderDataLabel);

            // Rows sit 26 units apart starting at 25. Phone and extension share a row, as do state
            // and zip code.
            cardholderData.Add(CreateScreenObject(peopleTable.GetField("name_first"), "First Name", 240, 25, 65, 250));
            cardholderData.Add(CreateScreenObject(peopleTable.GetField("name_middle"), "Middle", 240, 51, 65, 250));
            cardholderData.Add(CreateScreenObject(peopleTable.GetField("name_last"), "Last Name", 240, 77, 65, 250));
            cardholderData.Add(CreateScreenObject(peopleTable.GetField("job_title"), "Title", 240, 103, 65, 250));
            cardholderData.Add(CreateScreenObject(peopleTable.GetField("company"), "Company", 240, 129, 65, 250));
            cardholderData.Add(CreateScreenObject(peopleTable.GetField("department"), "Department", 240, 155, 65, 250));
            cardholderData.Add(CreateScreenObject(peopleTable.GetField("phone_work"), "Phone", 240, 181, 65, 160));
            cardholderData.Add(CreateScreenObject(peopleTable.GetField("phone_work_ext"), "Ext", 400, 181, 23, 90));
            cardholderData.Add(CreateScreenObject(peopleTable.GetField("email"), "Email", 240, 207, 65, 250));
            // The address row is 35 tall with a multi-line text control, which pushes the city row
            // to 271 instead of the 259 that regular spacing would give.
            ISScreenObject addressScreen = CreateScreenObject(peopleTable.GetField("address"), "Address", 240, 233, 65, 250);
            addressScreen.Height = 35;
            ISDBFieldControl addressControl = (ISDBFieldControl)addressScreen[1]; 
            addressControl.Height = 35;
            addressControl.ControlType = DBControlType.MultilineText;
            cardholderData.Add(addressScreen);
            cardholderData.Add(CreateScreenObject(peopleTable.GetField("city"), "City", 240, 271, 65, 250));
            // The state and zip controls are widened by 5 after creation, which cuts their right
            // margin from 15 to 10.
            ISScreenObject stateScreen = CreateScreenObject(peopleTable.GetField("state_or_prov"), "State", 240, 297, 65, 125);
            ((ISScreenObject)stateScreen[1]).Width += 5;
            cardholderData.Add(stateScreen);
            ISScreenObject postalCodeScreen = CreateScreenObject(peopleTable.GetField("postal_code"), "Zip Code", 372, 297, 50, 113);
            ((ISScreenObject)postalCodeScreen[1]).Width += 5;
            cardholderData.Add(postalCodeScreen);

            cardScreen.Add(cardholderData);

            // With the company flag set, the site code, card format and elevator group rows are
            // dropped, and the remaining rows are 30 apart from 196 instead of the tighter default
            // spacing from 193.
            bool pcscAdvAccess = (ProductInfo.Current.CompanyName == "PCSC");
            ISScreenObject cardData = new ISScreenObject();
            cardData.Name = "Card Data";
            cardData.Style = ScreenObjectStyle.RoundedRect;
            cardData.SetRectRegion(6, 180, 210, 243);
            cardData.States[0].FillStyle = cardholderImage.States[0].FillStyle;
            cardData.States[0].OutsideBorderWidth = cardholderImage.States[0].OutsideBorderWidth;
            cardData.States[0].HighlightColor = cardholderImage.States[0].HighlightColor;
            ISScreenObject cardDataLabel = new ISScreenObject();
            cardDataLabel.Name = "Label";
            cardDataLabel.Style = ScreenObjectStyle.Rectangle;
            cardDataLabel.States[0].InteriorColor = Colors.White;
            cardDataLabel.States[0].OutsideBorderWidth = 0;
            cardDataLabel.States[0].Label = "Card Data";
            cardDataLabel.States[0].LabelFont = labelFormat1.Clone();
            cardDataLabel.SetRectRegion(13, 171, 66, 19);
            cardData.Add(cardDataLabel);

            // Card fields come from MainDatabase rather than the database argument, so an internal
            // database must already exist when this method runs.
            ISDBTable tokenTable = MainDatabase.GetTable("CardToken");
            cardData.Add(CreateScreenObject(tokenTable.GetField("card_number"), "Card Number", 11, pcscAdvAccess ? 196 : 193, 73, 200));
            cardData.Add(CreateScreenObject(tokenTable.GetField("card_emboss_num"), "Emboss No", 11, pcscAdvAccess ? 226 : 219, 73, 200));
            if (!pcscAdvAccess)
                cardData.Add(CreateScreenObject(tokenTable.GetField("site_code"), "Site Code", 11, 245, 73, 200));
            // The card format row appears only when neither flag is set.
            if (!mascStyle && !pcscAdvAccess)
            {
                ISScreenObject cardFormatScreen = CreateScreenObject(tokenTable.GetField("card_format"), "Card Format", 11, 271, 73, 200);
                ISDBFieldControl cardFormatControl = (ISDBFieldControl)cardFormatScreen[1];
                cardFormatControl.ControlType = DBControlType.ComboBox;
                // Values holds CRLF-ended lines; each line is display text, then ";;", then a
                // value.
                cardFormatControl.Values =
                    "26 bit Standard;;26\r\n" +
                    "Compass Secure;;29\r\n" +
                    "32 bit Flex-Pass;;32\r\n" +
                    "35 bit HID Corporate;;35\r\n" +
                    "36 bit Motorola-CTL;;36\r\n" +
                    "37 bit HID H10304;;37\r\n";

                cardData.Add(cardFormatScreen);
            }
            cardData.Add(CreateScreenObject(tokenTable.GetField("pin_number"), "PIN Number", 11, pcscAdvAccess ? 256 : 295, 73, 146));
            cardData.Add(CreateScreenObject(peopleTable.GetField("days_to_log"), "Days to Log", 11, pcscAdvAccess ? 286 : 321, 73, 146));

            ISScreenObject cardTypeScreen = CreateScreenObject(tokenTable.GetField("card_type"), "Card Type", 11, pcscAdvAccess ? 316 : 347, 73, 200);
            // Combo box rows are made one unit taller, frame and control alike.
            cardTypeScreen.Height += 1;
            ISDBFieldControl cardTypeControl = (ISDBFieldControl)cardTypeScreen[1];
            cardTypeControl.Height += 1;
            cardTypeControl.ControlType = DBControlType.ComboBox;
            cardTypeControl.Values =
                "Normal;;1\r\n" +
                "Visitor;;0\r\n" +
                "Guard;;2\r\n" +
                "Supervisor;;3\r\n";
            cardData.Add(cardTypeScreen);

            if (!pcscAdvAccess)
            {
                // The elevator group row starts one unit further left and is 5 units wider than
                // its neighbours. Its label is then moved 5 further left and widened to 79.
                ISScreenObject activationGroupScreen = CreateScreenObject(tokenTable.GetField("activation_group"), "Elevator Group", 10, 373, 73, 205);
                activationGroupScreen.Height += 1;
                ISScreenObject elevateTitle = activationGroupScreen[0] as ISScreenObject;
                elevateTitle.Left -= 5;
                elevateTitle.Width = 79;
                ISDBFieldControl activationGroupControl = (ISDBFieldControl)activationGroupScreen[1];
                activationGroupControl.Height += 1;
                activationGroupControl.ControlType = DBControlType.ComboBox;
                activationGroupControl.Values =
                    "None;;0\r\n" +
                    "Group 1;;1\r\n" +
                    "Group 2;;2\r\n" +
                    "Group 3;;3\r\n" +
                    "Group 4;;4\r\n";
                cardData.Add(activationGroupScreen);
            }

            // The checkbox row at 396 is skipped entirely under the product-name flag. With the
            // company flag it shows Card Active at 11 and Long Access at 105; otherwise it shows
            // Long Access at 11 and APB Exempt at 105.
            if (!mascStyle)
            {
                if (pcscAdvAccess)
                {
                    ISScreenObject cardValidScreen = CreateScreenObject(tokenTable.GetField("card_valid"), "Card Active", 11, 396, 73, 108);
                    ((ISDBFieldControl)cardValidScreen[1]).ControlType = DBControlType.CheckBox;
                    cardData.Add(cardValidScreen);
                }

                ISScreenObject longAccessScreen = CreateScreenObject(tokenTable.GetField("grant_long_access_time"), "Long Access", pcscAdvAccess ? 105 : 11, 396, 73, 108);
                ((ISDBFieldControl)longAccessScreen[1]).ControlType = DBControlType.CheckBox;
                cardData.Add(longAccessScreen);

                if (!pcscAdvAccess)
                {
                    ISScreenObject apbExemptSceen = CreateScreenObject(tokenTable.GetField("building_passback_exemption"), "APB Exempt", 105, 396, 73, 108);
                    ((ISDBFieldControl)apbExemptSceen[1]).ControlType = DBControlType.CheckBox;
                    cardData.Add(apbExemptSceen);
                }
            }

            cardScreen.Add(cardData);

            // The activation group holds two date-time rows, Activate and Expire, 35 apart.
            var cardActivation = new ISScreenObject();
            cardActivation.Name = "Card Activation";
            cardActivation.Style = ScreenObjectStyle.RoundedRect;
            cardActivation.SetRectRegion(226, 344, 267, 79);
            cardActivation.States[0].FillStyle = cardholderImage.States[0].FillStyle;
            cardActivation.States[0].OutsideBorderWidth = cardholderImage.States[0].OutsideBorderWidth;
            cardActivation.States[0].HighlightColor = cardholderImage.States[0].HighlightColor;
            var cardActivationLabel = new ISScreenObject();
            cardActivationLabel.Name = "Label";
            cardActivationLabel.Style = ScreenObjectStyle.Rectangle;
            cardActivationLabel.States[0].InteriorColor = Colors.White;
            cardActivationLabel.States[0].OutsideBorderWidth = 0;
            cardActivationLabel.States[0].Label = "Activation";
            cardActivationLabel.States[0].LabelFont = labelFormat1.Clone();
            cardActivationLabel.SetRectRegion(235, 336, 68, 19);
            cardActivation.Add(cardActivationLabel);

            var activeVFrom = CreateScreenObject(tokenTable.GetField("activate_date"), "Activate", 234, 359, 65, 250);
            ((ISDBFieldControl)activeVFrom[1]).ControlType = DBControlType.DateTime;
            cardActivation.Add(activeVFrom);
            var activeVTo = CreateScreenObject(tokenTable.GetField("deactivate_date"), "Expire", 234, 394, 65, 250);
            ((ISDBFieldControl)activeVTo[1]).ControlType = DBControlType.DateTime;
            cardActivation.Add(activeVTo);
            cardScreen.Add(cardActivation);

            return cardScreen;
        }

        /// <summary>
        /// Builds the third card data screen: one 487 by 410 frame of CardToken options from
        /// MainDatabase. The frame holds five checkboxes 30 apart, two combo boxes and a secondary
        /// expiration date.
        /// </summary>
        public ISCardDataScreen CreatePCSCAdvAccessScreen(ISDatabase database)
        {
            TextFormat labelFormat1 = new TextFormat("Arial", FontStyles.Normal, FontWeights.Bold, FontStretches.Normal, 9.0, false, false);

            ISCardDataScreen cardScreen = new ISCardDataScreen();
            cardScreen.Name = "PCSC Adv Access";
            cardScreen.Width = 500;
            cardScreen.Height = 430;
            cardScreen.BackgroundColor = Colors.White;

            ISScreenObject cardholderImage = new ISScreenObject();
            cardholderImage.Name = "Frame";
            cardholderImage.Style = ScreenObjectStyle.RoundedRect;
            cardholderImage.SetRectRegion(6, 13, 487, 410);
            cardholderImage.States[0].FillStyle = FillStyles.NoFill;
            cardholderImage.States[0].OutsideBorderWidth = 1;
            cardholderImage.States[0].HighlightColor = Color.FromRgb(0, 0, 128);
            ISScreenObject cardholderImageLabel = new ISScreenObject();
            cardholderImageLabel.Name = "Label";
            cardholderImageLabel.Style = ScreenObjectStyle.Rectangle;
            cardholderImageLabel.States[0].InteriorColor = Colors.White;
            cardholderImageLabel.States[0].OutsideBorderWidth = 0;
            cardholderImageLabel.States[0].Label = "PCSC Adv Access";
            cardholderImageLabel.States[0].LabelFont = labelFormat1.Clone();
            cardholderImageLabel.SetRectRegion(13, 3, 115, 19);
            cardholderImage.Add(cardholderImageLabel);

            ISDBTable tokenTable = MainDatabase.GetTable("CardToken");

            // Labels here are 170 wide, so each control starts at 180 after the 10-unit gap.
            ISScreenObject eventLockOverrideCapable = CreateScreenObject(tokenTable.GetField("event_lock_override_capable"), "Event Lock Override Capable", 30, 70, 170, 210);
            ((ISDBFieldControl)eventLockOverrideCapable[1]).ControlType = DBControlType.CheckBox;
            cardholderImage.Add(eventLockOverrideCapable);

            ISScreenObject accessCostOverrideCapable = CreateScreenObject(tokenTable.GetField("access_cost_override_capable"), "Access Cost Override Capable", 30, 100, 170, 210);
            ((ISDBFieldControl)accessCostOverrideCapable[1]).ControlType = DBControlType.CheckBox;
            cardholderImage.Add(accessCostOverrideCapable);

            ISScreenObject escortVisitorCapable = CreateScreenObject(tokenTable.GetField("escort_visitor_capable"), "Escort Visitor Capable", 30, 130, 170, 210);
            ((ISDBFieldControl)escortVisitorCapable[1]).ControlType = DBControlType.CheckBox;
            cardholderImage.Add(escortVisitorCapable);

            ISScreenObject buildingPassbackExemption = CreateScreenObject(tokenTable.GetField("building_passback_exemption"), "Building Passback Exemption", 30, 160, 170, 210);
            ((ISDBFieldControl)buildingPassbackExemption[1]).ControlType = DBControlType.CheckBox;
            cardholderImage.Add(buildingPassbackExemption);

            ISScreenObject parkingPassbackExemption = CreateScreenObject(tokenTable.GetField("parking_passback_exemption"), "Parking Passback Exemption", 30, 190, 170, 210);
            ((ISDBFieldControl)parkingPassbackExemption[1]).ControlType = DBControlType.CheckBox;
            cardholderImage.Add(parkingPassbackExemption);

            ISScreenObject cardholderGroups = CreateScreenObject(tokenTable.GetField("card_holder_groups"), "Card Holder Groups", 30, 225, 170, 270);
            cardholderGroups.Height += 1;
            ISDBFieldControl cardholderGroupsControl = (ISDBFieldControl)cardholderGroups[1];
            cardholderGroupsControl.Height += 1;
            cardholderGroupsControl.ControlType = DBControlType.ComboBox;
            cardholderGroupsControl.Values =
                "None;;0\r\n" +
                "A;;1\r\n" +
                "B;;2\r\n" +
                "AB;;3\r\n";
            cardholderImage.Add(cardholderGroups);

            ISScreenObject onAccessOutput = CreateScreenObject(tokenTable.GetField("on_access_output"), "On Access Output", 30, 260, 170, 270);
            onAccessOutput.Height += 1;
            // The control variable from the previous combo box is reused for this one.
            cardholderGroupsControl = (ISDBFieldControl)onAccessOutput[1];
            cardholderGroupsControl.Height += 1;
            cardholderGroupsControl.ControlType = DBControlType.ComboBox;
            // A long value list in the same text;;value line format: a none entry, then numbered
            // entries, then four lettered entries.
            cardholderGroupsControl.Values =
                "None;;None\r\n" +
                "1;;1\r\n" +
                "2;;2\r\n" +
                "3;;3\r\n" +
                "4;;4\r\n" +
                "5;;5\r\n" +
                "6;;6\r\n" +
                "7;;7\r\n" +
                "8;;8\r\n" +
                "9;;9\r\n" +
                "10;;10\r\n" +
                "11;;11\r\n" +
                "12;;12\r\n" +
                "13;;13\r\n" +
                "14;;14\r\n" +
                "15;;15\r\n" +
                "16;;16\r\n" +
                "17;;17\r\n" +
                "18;;18\r\n" +
                "19;;19\r\n" +
                "20;;20\r\n" +
                "21;;21\r\n" +
                "22;;22\r\n" +
                "23;;23\r\n" +
                "24;;24\r\n" +
                "25;;25\r\n" +
                "26;;26\r\n" +
                "27;;27\r\n" +
                "28;;28\r\n" +
                "29;;29\r\n" +
                "30;;30\r\n" +
                "31;;31\r\n" +
                "32;;32\r\n" +
                "33;;33\r\n" +
                "34;;34\r\n" +
                "35;;35\r\n" +
                "36;;36\r\n" +
                "37;;37\r\n" +
                "38;;38\r\n" +
                "39;;39\r\n" +
                "40;;40\r\n" +
                "A;;101\r\n" +
                "B;;102\r\n" +
                "C;;103\r\n" +
                "D;;104\r\n";
            cardholderImage.Add(onAccessOutput);

            ISScreenObject secondaryExpirationDate = CreateScreenObject(tokenTable.GetField("secondary_expiration_date"), "Secondary Expiration Date", 30, 295, 170, 360);
            ((ISDBFieldControl)secondaryExpirationDate[1]).ControlType = DBControlType.DateTime;
            cardholderImage.Add(secondaryExpirationDate);
            
            cardScreen.Add(cardholderImage);

            return cardScreen;
        }

        /// <summary>
        /// Builds the 500 by 310 Vehicle Data screen from the AllVehicle table of the given
        /// database: eight rows 25 apart with 90-unit labels, each 250 wide except Year.
        /// </summary>
        public ISCardDataScreen CreateVehicleDataScreen(ISDatabase database)
        {
            ISCardDataScreen cardScreen = new ISCardDataScreen();

            cardScreen.Name = "Vehicle Data";
            cardScreen.Width = 500;
            cardScreen.Height = 310;
            cardScreen.BackgroundColor = Colors.White;
            ISDBTable vehicleTable = database.GetTable("AllVehicle");

            cardScreen.Add(CreateScreenObject(vehicleTable.GetField("make"), "Make", 10, 10, 90, 250));
            cardScreen.Add(CreateScreenObject(vehicleTable.GetField("model"), "Model", 10, 35, 90, 250));
            cardScreen.Add(CreateScreenObject(vehicleTable.GetField("color"), "Color", 10, 60, 90, 250));
            cardScreen.Add(CreateScreenObject(vehicleTable.GetField("accent_color"), "Accent Color", 10, 85, 90, 250));
            cardScreen.Add(CreateScreenObject(vehicleTable.GetField("state_or_prov"), "State", 10, 110, 90, 250));
            cardScreen.Add(CreateScreenObject(vehicleTable.GetField("tag"), "License Plate", 10, 135, 90, 250));
            cardScreen.Add(CreateScreenObject(vehicleTable.GetField("sticker"), "Sticker", 10, 160, 90, 250));
            cardScreen.Add(CreateScreenObject(vehicleTable.GetField("year"), "Year", 10, 185, 90, 150));

            return cardScreen;
        }

        /// <summary>
        /// Builds three sample badges, each with a Front and a Back layout: a horizontal and a
        /// vertical badge named after the product string, and a vertical visitor badge. Backgrounds
        /// are image nodes found by file name under Root_Images, and text fields bind to
        /// AllPersonnel and CardToken of MainDatabase. CreateRoots and the image import must both
        /// have run first.
        /// </summary>
        private List<ISBadge> CreateBadges(String product = "CaldaVan")
        {
            List<ISBadge> badgeList = new List<ISBadge>();
            // The bold 12-point format is cloned into each field that uses it, so each field holds
            // its own copy.
            TextFormat labelFormat1 = new TextFormat("Arial", FontStyles.Normal, FontWeights.Bold, FontStretches.Normal, 12.0, false, false);

            ISBadge badge0 = new ISBadge();
            badge0.Name = product + " Horizontal";

            ISBadgeLayout badgeLayout = new ISBadgeLayout();
            badgeLayout.Name = "Front";
            badgeLayout.Width = 338;
            badgeLayout.Height = 214;
            ISImage backdropImage0 = Project.Root_Images.FindChild<ISImage>("Sample ID Badge.jpg", true);
            ISScreenObject screenObj = new ISScreenObject();
            screenObj.Name = "Background Image";
            screenObj.SetRectRegion(0, 0, 338, 214);
            screenObj.Style = ScreenObjectStyle.NoFrame;
            screenObj.States[0].Image = backdropImage0;
            ISDBTable peopleTable = MainDatabase.GetTable("AllPersonnel");
            ISDBFieldDisplay dbFieldDisplay = new ISDBFieldDisplay();
            dbFieldDisplay.Name = "Photo";
            dbFieldDisplay.Style = ScreenObjectStyle.Button;
            dbFieldDisplay.SetRectRegion(9, 14, 123, 124);
            dbFieldDisplay.States[0].OutsideBorderWidth = 1;
            dbFieldDisplay.States[0].IsOutsideRaised = true;
            dbFieldDisplay.States[0].InteriorColor = Color.FromRgb(192, 192, 192);
            dbFieldDisplay.States[0].HighlightColor = Color.FromRgb(100, 100, 100);
            dbFieldDisplay.States[0].ShadowColor = Color.FromRgb(255, 255, 255);
            // A SourceField pairs a field with the text that follows it. The Name display below
            // reads first name, a space, then last name, and City reads city, comma and space,
            // state, space, zip.
            dbFieldDisplay.SourceFields.Add(new SourceField(peopleTable.GetField("photo"), ""));
            screenObj.Add(dbFieldDisplay);
            dbFieldDisplay = new ISDBFieldDisplay();
            dbFieldDisplay.Name = "Company";
            dbFieldDisplay.SetRectRegion(138, 21, 198, 32);
            dbFieldDisplay.Style = ScreenObjectStyle.NoFrame;
            dbFieldDisplay.Font = labelFormat1.Clone();
            dbFieldDisplay.SourceFields.Add(new SourceField(peopleTable.GetField("company"), ""));
            screenObj.Add(dbFieldDisplay);
            dbFieldDisplay = new ISDBFieldDisplay();
            dbFieldDisplay.Name = "Name";
            dbFieldDisplay.SetRectRegion(138, 60, 156, 23);
            dbFieldDisplay.Style = ScreenObjectStyle.NoFrame;
            dbFieldDisplay.SourceFields.Add(new SourceField(peopleTable.GetField("name_first"), " "));
            dbFieldDisplay.SourceFields.Add(new SourceField(peopleTable.GetField("name_last"), ""));
            dbFieldDisplay.Font = labelFormat1.Clone();
            screenObj.Add(dbFieldDisplay);
            dbFieldDisplay = new ISDBFieldDisplay();
            dbFieldDisplay.Name = "Title";
            dbFieldDisplay.SetRectRegion(138, 88, 187, 24);
            dbFieldDisplay.Style = ScreenObjectStyle.NoFrame;
            dbFieldDisplay.SourceFields.Add(new SourceField(peopleTable.GetField("job_title"), ""));
            dbFieldDisplay.Font = labelFormat1.Clone();
            screenObj.Add(dbFieldDisplay);
            dbFieldDisplay = new ISDBFieldDisplay();
            dbFieldDisplay.Name = "City";
            dbFieldDisplay.SetRectRegion(138, 110, 177, 20);
            dbFieldDisplay.Style = ScreenObjectStyle.NoFrame;
            dbFieldDisplay.SourceFields.Add(new SourceField(peopleTable.GetField("city"), ", "));
            dbFieldDisplay.SourceFields.Add(new SourceField(peopleTable.GetField("state_or_prov"), " "));
            dbFieldDisplay.SourceFields.Add(new SourceField(peopleTable.GetField("postal_code"), ""));
            dbFieldDisplay.Font = labelFormat1.Clone();
            screenObj.Add(dbFieldDisplay);
            badgeLayout.Add(screenObj);
            badge0.Add(badgeLayout);

            // The back layout is a grey rounded rectangle with a centred multi-line label inside
            // it.
            ISBadgeLayout badgeLayout1 = new ISBadgeLayout();
            badgeLayout1.Name = "Back";
            badgeLayout1.Width = 338;
            badgeLayout1.Height = 214;
            badgeLayout1.BackgroundColor = Colors.White;
            screenObj = new ISScreenObject();
            screenObj.Name = "Background";
            screenObj.Style = ScreenObjectStyle.RoundedRect;
            screenObj.SetRectRegion(10, 7, 316, 195);
            screenObj.States[0].OutsideBorderWidth = 1;
            screenObj.States[0].HighlightColor = Color.FromRgb(0, 128, 192);
            screenObj.States[0].InteriorColor = Color.FromRgb(192, 192, 192);
            ISScreenObject screenObj1 = new ISScreenObject();
            screenObj1.Name = "Label";
            screenObj1.Style = ScreenObjectStyle.NoFrame;
            screenObj1.SetRectRegion(36, 26, 264, 153);
            screenObj1.States[0].FillStyle = FillStyles.NoFill;
            screenObj1.States[0].LabelHorizJust = System.Windows.HorizontalAlignment.Center;
            screenObj1.States[0].LabelVertJust = System.Windows.VerticalAlignment.Center;
            screenObj1.States[0].Label = "Your Company\n1234 Your Street #120\nAnywhere, USA 55555\n\n(999) 888-7777";
            screenObj1.States[0].LabelFont = labelFormat1.Clone();
            screenObj.Add(screenObj1);
            badgeLayout1.Add(screenObj);
            badge0.Add(badgeLayout1);
            badgeList.Add(badge0);

            // The vertical badge sets border and colours through properties of the field display,
            // not through States[0] as the horizontal badge does.
            ISBadge badge1 = new ISBadge();
            badge1.Name = product + " Vertical";

            badgeLayout = new ISBadgeLayout();
            badgeLayout.Name = "Front";
            badgeLayout.Width = 212;
            badgeLayout.Height = 337;
            backdropImage0 = Project.Root_Images.FindChild<ISImage>("Example_Badge.jpg", true);
            screenObj = new ISScreenObject();
            screenObj.Name = "Background Image";
            screenObj.SetRectRegion(0, 0, 212, 337);
            screenObj.Style = ScreenObjectStyle.NoFrame;
            screenObj.States[0].Image = backdropImage0;
            dbFieldDisplay = new ISDBFieldDisplay();
            dbFieldDisplay.Name = "Photo";
            dbFieldDisplay.Style = ScreenObjectStyle.Button;
            dbFieldDisplay.SetRectRegion(35, 95, 139, 146);
            dbFieldDisplay.OutsideWidth = 1;
            dbFieldDisplay.OutsideRaised = true;
            dbFieldDisplay.InteriorColor = Color.FromRgb(192, 192, 192);
            dbFieldDisplay.HighlightColor = Color.FromRgb(100, 100, 100);
            dbFieldDisplay.ShadowColor = Color.FromRgb(255, 255, 255);
            dbFieldDisplay.SourceFields.Add(new SourceField(peopleTable.GetField("photo"), ""));
            screenObj.Add(dbFieldDisplay);
            dbFieldDisplay = new ISDBFieldDisplay();
            dbFieldDisplay.Name = "Name";
            dbFieldDisplay.SetRectRegion(9, 237, 190, 26);
            dbFieldDisplay.Style = ScreenObjectStyle.NoFrame;
            dbFieldDisplay.SourceFields.Add(new SourceField(peopleTable.GetField("name_first"), " "));
            dbFieldDisplay.SourceFields.Add(new SourceField(peopleTable.GetField("name_last"), ""));
            // The vertical badge uses its own fonts per field rather than clones of the shared
            // 12-point format.
            dbFieldDisplay.Font = new TextFormat("MS Sans Serif", FontStyles.Normal, FontWeights.Bold, FontStretches.Normal, 14.0, false, false);
            screenObj.Add(dbFieldDisplay);
            dbFieldDisplay = new ISDBFieldDisplay();
            dbFieldDisplay.Name = "Title";
            dbFieldDisplay.SetRectRegion(9, 261, 190, 20);
            dbFieldDisplay.Style = ScreenObjectStyle.NoFrame;
            dbFieldDisplay.SourceFields.Add(new SourceField(peopleTable.GetField("job_title"), ""));
            dbFieldDisplay.Font = new TextFormat("MS Sans Serif", FontStyles.Normal, FontWeights.Regular, FontStretches.Normal, 11.0, false, false);
            screenObj.Add(dbFieldDisplay);
            dbFieldDisplay = new ISDBFieldDisplay();
            dbFieldDisplay.Name = "City";
            dbFieldDisplay.SetRectRegion(9, 281, 190, 20);
            dbFieldDisplay.Style = ScreenObjectStyle.NoFrame;
            dbFieldDisplay.SourceFields.Add(new SourceField(peopleTable.GetField("city"), ", "));
            dbFieldDisplay.SourceFields.Add(new SourceField(peopleTable.GetField("state_or_prov"), " "));
            dbFieldDisplay.SourceFields.Add(new SourceField(peopleTable.GetField("postal_code"), ""));
            dbFieldDisplay.Font = new TextFormat("MS Sans Serif", FontStyles.Normal, FontWeights.Regular, FontStretches.Normal, 11.0, false, false);
            screenObj.Add(dbFieldDisplay);
            // CardToken comes from MainDatabase; the same table variable is reused for the visitor
            // badge's expiration date.
            ISDBTable tokenTable = MainDatabase.GetTable("CardToken");
            dbFieldDisplay = new ISDBFieldDisplay();
            dbFieldDisplay.Name = "Expire Date";
            dbFieldDisplay.SetRectRegion(9, 305, 190, 21);
            dbFieldDisplay.Style = ScreenObjectStyle.Button;
            dbFieldDisplay.SourceFields.Add(new SourceField(tokenTable.GetField("deactivate_date"), ""));
            dbFieldDisplay.Font = new TextFormat("Arial", FontStyles.Normal, FontWeights.Bold, FontStretches.Normal, 10.0, false, false);
            dbFieldDisplay.OutsideWidth = 1;
            dbFieldDisplay.InteriorColor = Color.FromRgb(192, 192, 192);
            dbFieldDisplay.HighlightColor = Color.FromRgb(255, 255, 255);
            dbFieldDisplay.ShadowColor = Color.FromRgb(100, 100, 100);
            dbFieldDisplay.LabelColor = Colors.White;
            screenObj.Add(dbFieldDisplay);
            badgeLayout.Add(screenObj);
            badge1.Add(badgeLayout);

            badgeLayout1 = new ISBadgeLayout();
            badgeLayout1.Name = "Back";
            badgeLayout1.Width = 212;
            badgeLayout1.Height = 337;
            badgeLayout1.BackgroundColor = Color.FromRgb(192, 192, 192);
            screenObj1 = new ISScreenObject();
            screenObj1.Name = "If Found Text";
            screenObj1.Style = ScreenObjectStyle.NoFrame;
            screenObj1.SetRectRegion(25, 37, 154, 55);
            screenObj1.States[0].FillStyle = FillStyles.NoFill;
            screenObj1.States[0].LabelHorizJust = System.Windows.HorizontalAlignment.Center;
            screenObj1.States[0].LabelVertJust = System.Windows.VerticalAlignment.Center;
            screenObj1.States[0].Label = "IF FOUND\nMail To:";
            screenObj1.States[0].LabelFont = new TextFormat("MS Sans Serif", FontStyles.Normal, FontWeights.Bold, FontStretches.Normal, 18.0, false, false);
            badgeLayout1.Add(screenObj1);
            ISScreenObject screenObj2 = new ISScreenObject();
            screenObj2.Name = "Address Text";
            screenObj2.Style = ScreenObjectStyle.Button;
            screenObj2.SetRectRegion(15, 118, 175, 116);
            screenObj2.States[0].LabelHorizJust = System.Windows.HorizontalAlignment.Center;
            screenObj2.States[0].LabelVertJust = System.Windows.VerticalAlignment.Center;
            screenObj2.States[0].OutsideBorderWidth = 2;
            screenObj2.States[0].IsOutsideRaised = true;
            screenObj2.States[0].HighlightColor = Colors.White;
            screenObj2.States[0].InteriorColor = Color.FromRgb(0, 128, 192);
            screenObj2.States[0].ShadowColor = Colors.Black;
            screenObj2.States[0].Label = "Your Company\n1234 Your Street #120\nAnywhere, USA 55555\n\n(999) 888-7777";
            screenObj2.States[0].LabelFont = new TextFormat("MS Sans Serif", FontStyles.Normal, FontWeights.Bold, FontStretches.Normal, 10.0, false, false);
            badgeLayout1.Add(screenObj2);
            ISScreenObject screenObj3 = new ISScreenObject();
            screenObj3.Name = "Post Master Text";
            screenObj3.Style = ScreenObjectStyle.Button;
            screenObj3.SetRectRegion(15, 255, 175, 65);
            screenObj3.States[0].LabelHorizJust = System.Windows.HorizontalAlignment.Center;
            screenObj3.States[0].LabelVertJust = System.Windows.VerticalAlignment.Center;
            screenObj3.States[0].OutsideBorderWidth = 2;
            screenObj3.States[0].IsInsideRaised = true;
            screenObj3.States[0].HighlightColor = Colors.Black;
            screenObj3.States[0].InteriorColor = Color.FromRgb(192, 192, 192);
            screenObj3.States[0].ShadowColor = Colors.White;
            screenObj3.States[0].Label = "Post Master\nDeliver C.O.D.\nYour Company, Inc";
            screenObj3.States[0].LabelFont = new TextFormat("MS Sans Serif", FontStyles.Normal, FontWeights.Bold, FontStretches.Normal, 10.0, false, false);
            badgeLayout1.Add(screenObj3);
            badge1.Add(badgeLayout1);
            badgeList.Add(badge1);

            // The visitor badge uses green text on the front. Its back places the text objects
            // inside a full-size filled rectangle rather than directly on the layout.
            ISBadge badge2 = new ISBadge();
            badge2.Name = "Visitor Vertical";

            badgeLayout = new ISBadgeLayout();
            badgeLayout.Name = "Front";
            badgeLayout.Width = 212;
            badgeLayout.Height = 337;
            backdropImage0 = Project.Root_Images.FindChild<ISImage>("Visitor Badge.jpg", true);
            screenObj = new ISScreenObject();
            screenObj.Name = "Background Image";
            screenObj.SetRectRegion(0, 0, 212, 337);
            screenObj.Style = ScreenObjectStyle.NoFrame;
            screenObj.States[0].Image = backdropImage0;
            dbFieldDisplay = new ISDBFieldDisplay();
            dbFieldDisplay.Name = "Photo";
            dbFieldDisplay.Style = ScreenObjectStyle.Button;
            dbFieldDisplay.SetRectRegion(23, 22, 160, 156);
            dbFieldDisplay.OutsideWidth = 1;
            dbFieldDisplay.OutsideRaised = true;
            dbFieldDisplay.InteriorColor = Color.FromRgb(192, 192, 192);
            dbFieldDisplay.HighlightColor = Colors.Black;
            dbFieldDisplay.ShadowColor = Colors.White;
            dbFieldDisplay.SourceFields.Add(new SourceField(peopleTable.GetField("photo"), ""));
            screenObj.Add(dbFieldDisplay);
            dbFieldDisplay = new ISDBFieldDisplay();
            dbFieldDisplay.Name = "Name";
            dbFieldDisplay.SetRectRegion(8, 181, 190, 26);
            dbFieldDisplay.Style = ScreenObjectStyle.NoFrame;
            dbFieldDisplay.SourceFields.Add(new SourceField(peopleTable.GetField("name_first"), " "));
            dbFieldDisplay.SourceFields.Add(new SourceField(peopleTable.GetField("name_last"), ""));
            dbFieldDisplay.Font = new TextFormat("Arial", FontStyles.Normal, FontWeights.Bold, FontStretches.Normal, 14.0, false, false);
            dbFieldDisplay.LabelColor = Colors.Green;
            screenObj.Add(dbFieldDisplay);
            dbFieldDisplay = new ISDBFieldDisplay();
            dbFieldDisplay.Name = "Title";
            dbFieldDisplay.SetRectRegion(9, 211, 190, 20);
            dbFieldDisplay.Style = ScreenObjectStyle.NoFrame;
            dbFieldDisplay.SourceFields.Add(new SourceField(peopleTable.GetField("job_title"), ""));
            dbFieldDisplay.Font = new TextFormat("Arial", FontStyles.Normal, FontWeights.Bold, FontStretches.Normal, 11.0, false, false);
            dbFieldDisplay.LabelColor = Colors.Green;
            screenObj.Add(dbFieldDisplay);
            dbFieldDisplay = new ISDBFieldDisplay();
            dbFieldDisplay.Name = "City";
            dbFieldDisplay.SetRectRegion(8, 233, 190, 20);
            dbFieldDisplay.Style = ScreenObjectStyle.NoFrame;
            dbFieldDisplay.SourceFields.Add(new SourceField(peopleTable.GetField("city"), ", "));
            dbFieldDisplay.SourceFields.Add(new SourceField(peopleTable.GetField("state_or_prov"), " "));
            dbFieldDisplay.SourceFields.Add(new SourceField(peopleTable.GetField("postal_code"), ""));
            dbFieldDisplay.Font = new TextFormat("Arial", FontStyles.Normal, FontWeights.Regular, FontStretches.Normal, 11.0, false, false);
            dbFieldDisplay.LabelColor = Colors.Green;
            screenObj.Add(dbFieldDisplay);
            dbFieldDisplay = new ISDBFieldDisplay();
            dbFieldDisplay.Name = "Expiration Date";
            dbFieldDisplay.SetRectRegion(8, 309, 190, 19);
            dbFieldDisplay.Style = ScreenObjectStyle.Button;
            dbFieldDisplay.SourceFields.Add(new SourceField(tokenTable.GetField("deactivate_date"), ""));
            dbFieldDisplay.Font = new TextFormat("Arial", FontStyles.Normal, FontWeights.Bold, FontStretches.Normal, 10.0, false, false);
            dbFieldDisplay.OutsideWidth = 1;
            dbFieldDisplay.InteriorColor = Color.FromRgb(192, 192, 192);
            dbFieldDisplay.HighlightColor = Colors.Black;
            dbFieldDisplay.ShadowColor = Colors.White;
            screenObj.Add(dbFieldDisplay);
            badgeLayout.Add(screenObj);
            badge2.Add(badgeLayout);

            badgeLayout1 = new ISBadgeLayout();
            badgeLayout1.Name = "Back";
            badgeLayout1.Width = 212;
            badgeLayout1.Height = 337;
            badgeLayout1.BackgroundColor = Color.FromRgb(192, 192, 192);
            screenObj = new ISScreenObject();
            screenObj.Name = "Background Image";
            screenObj.SetRectRegion(0, 0, 212, 337);
            screenObj.Style = ScreenObjectStyle.Rectangle;
            screenObj.States[0].OutsideBorderWidth = 2;
            screenObj.States[0].HighlightColor = Colors.Black;
            screenObj.States[0].InteriorColor = Color.FromRgb(0, 128, 128);
            screenObj1 = new ISScreenObject();
            screenObj1.Name = "If Found Text";
            screenObj1.Style = ScreenObjectStyle.NoFrame;
            screenObj1.SetRectRegion(25, 37, 154, 55);
            screenObj1.States[0].FillStyle = FillStyles.NoFill;
            screenObj1.States[0].LabelHorizJust = System.Windows.HorizontalAlignment.Center;
            screenObj1.States[0].LabelVertJust = System.Windows.VerticalAlignment.Center;
            screenObj1.States[0].Label = "IF FOUND\nMail To:";
            screenObj1.States[0].LabelFont = new TextFormat("MS Sans Serif", FontStyles.Normal, FontWeights.Bold, FontStretches.Normal, 18.0, false, false);
            screenObj1.States[0].LabelColor = Colors.Silver;
            screenObj.Add(screenObj1);
            screenObj2 = new ISScreenObject();
            screenObj2.Name = "Address Text";
            screenObj2.Style = ScreenObjectStyle.Button;
            screenObj2.SetRectRegion(15, 118, 175, 116);
            screenObj2.States[0].LabelHorizJust = System.Windows.HorizontalAlignment.Center;
            screenObj2.States[0].LabelVertJust = System.Windows.VerticalAlignment.Center;
            screenObj2.States[0].OutsideBorderWidth = 2;
            screenObj2.States[0].IsOutsideRaised = true;
            screenObj2.States[0].HighlightColor = Colors.White;
            screenObj2.States[0].InteriorColor = Color.FromRgb(192, 192, 192);
            screenObj2.States[0].ShadowColor = Colors.Black;
            screenObj2.States[0].Label = "Your Company\n1234 Your Street #120\nAnywhere, USA 55555\n\n(999) 888-7777";
            screenObj2.States[0].LabelFont = new TextFormat("MS Sans Serif", FontStyles.Normal, FontWeights.Bold, FontStretches.Normal, 10.0, false, false);
            screenObj2.States[0].LabelColor = Colors.Maroon;
            screenObj.Add(screenObj2);
            screenObj3 = new ISScreenObject();
            screenObj3.Name = "Post Master Text";
            screenObj3.Style = ScreenObjectStyle.Button;
            screenObj3.SetRectRegion(15, 255, 175, 65);
            screenObj3.States[0].LabelHorizJust = System.Windows.HorizontalAlignment.Center;
            screenObj3.States[0].LabelVertJust = System.Windows.VerticalAlignment.Center;
            screenObj3.States[0].OutsideBorderWidth = 2;
            screenObj3.States[0].IsInsideRaised = true;
            screenObj3.States[0].HighlightColor = Colors.Black;
            screenObj3.States[0].InteriorColor = Color.FromRgb(192, 192, 192);
            screenObj3.States[0].ShadowColor = Colors.White;
            screenObj3.States[0].Label = "Post Master\nYour Company, Inc";
            screenObj3.States[0].LabelFont = new TextFormat("MS Sans Serif", FontStyles.Normal, FontWeights.Bold, FontStretches.Normal, 10.0, false, false);
            screenObj.Add(screenObj3);
            badgeLayout1.Add(screenObj);
            badge2.Add(badgeLayout1);
            badgeList.Add(badge2);

            return badgeList;
        }
        
        /// <summary>
        /// Creates the internal card database under the databases placeholder. It is attached
        /// first, so it has an ID and links, and then its tables are built.
        /// </summary>
        private ISDatabase CreateCardDatabase(ISPlaceholder databases)
        {
            // Card Holder database
            ISDatabase cardHolderDatabase = new ISDatabase("CardList", null, null, null, null, null, null, null, true);
            AddChild(databases, cardHolderDatabase);
            CreateCardDatabaseChildren(cardHolderDatabase);
            return cardHolderDatabase;
        }

        /// <summary>
        /// Builds the Tables placeholder and four tables, Card, Personnel, Scheduled Event and
        /// Vehicle, each with its fields, in an order that fixes their child positions. The
        /// personnel_id foreign keys of Card and Vehicle are wired last, once the Personnel table
        /// and its id field exist.
        /// </summary>
        public void CreateCardDatabaseChildren(ISDatabase database)
        {
            ISPlaceholder tables = AddPlaceholder("Tables", PlaceholderType.Root, typeof(ISDBTable), database);

            // The third constructor argument, "CardToken", is the name the screen and badge
            // builders pass to GetTable; "AllPersonnel" and "AllVehicle" below play the same role.
            ISDBTable cardTable = new ISDBTable("Card", "extra", "CardToken", true, true, false);
            AddChild(tables, cardTable);
            AddChild(cardTable, new ISDBField("Token ID", "token_id", FieldType.Guid, null, true, false, false, true));
            var personnel_id = new ISDBField("Personnel ID", "personnel_id", FieldType.Guid, null, true, false, true, false);
            AddChild(cardTable, personnel_id);
            AddChild(cardTable, new ISDBField("Card Number", "card_number", FieldType.Int64, null, true));
            AddChild(cardTable, new ISDBField("Site Code", "site_code", FieldType.Int64, null, true));
            AddChild(cardTable, new ISDBField("Card Format", "card_format", FieldType.Byte, null, true));
            AddChild(cardTable, new ISDBField("Card Type", "card_type", FieldType.Byte, null, true));
            AddChild(cardTable, new ISDBField("Card Emboss Number", "card_emboss_num", FieldType.String, 50, false));
            AddChild(cardTable, new ISDBField("Card Label", "card_label", FieldType.String, 50, false));
            AddChild(cardTable, new ISDBField("Pin Number", "pin_number", FieldType.String, 50, true));
            AddChild(cardTable, new ISDBField("Card Valid", "card_valid", FieldType.Boolean, null, true));
            AddChild(cardTable, new ISDBField("Activate Date", "activate_date", FieldType.Date, null, true));
            AddChild(cardTable, new ISDBField("Expiration Date", "deactivate_date", FieldType.Date, null, true));
            AddChild(cardTable, new ISDBField("Secondary Expire Date", "secondary_expiration_date", FieldType.Date, null, true));
            AddChild(cardTable, new ISDBField("Expire Days", "expire_days", FieldType.Int16, null, true));
            AddChild(cardTable, new ISDBField("Action Point ID", "action_point_id", FieldType.Int32, null, true));
            AddChild(cardTable, new ISDBField("Threat Level", "threat_level", FieldType.Int16, null, true));
            AddChild(cardTable, new ISDBField("Auto Disable", "auto_disable", FieldType.Boolean, null, true));
            AddChild(cardTable, new ISDBField("Grant Long Access Time", "grant_long_access_time", FieldType.Boolean, null, true));
            AddChild(cardTable, new ISDBField("Event Lock Override Capable", "event_lock_override_capable", FieldType.Boolean, null, true));
            AddChild(cardTable, new ISDBField("Access Cost Override Capable", "access_cost_override_capable", FieldType.Boolean, null, true));
            AddChild(cardTable, new ISDBField("Escort Visitor Capable", "escort_visitor_capable", FieldType.Boolean, null, true));
            AddChild(cardTable, new ISDBField("Building Passback Exemption", "building_passback_exemption", FieldType.Boolean, null, true));
            AddChild(cardTable, new ISDBField("Parking Passback Exemption", "parking_passback_exemption", FieldType.Boolean, null, true));
            AddChild(cardTable, new ISDBField("Card Holder Groups", "card_holder_groups", FieldType.Byte, null, true));
            AddChild(cardTable, new ISDBField("Activation Group", "activation_group", FieldType.Byte, null, true));
            AddChild(cardTable, new ISDBField("On Access Output", "on_access_output", FieldType.Byte, null, true));
            AddChild(cardTable, new ISDBField("Compass Command Group", "compass_command_group", FieldType.Byte, null, true));
            AddChild(cardTable, new ISDBField("User Level", "user_level", FieldType.Int32, null, true));
            AddChild(cardTable, new ISDBField("Badge ID", "badge_id", FieldType.Int32, null, true));
            AddChild(cardTable, new ISDBField("Lost", "lost", FieldType.Boolean, null, true));
            AddChild(cardTable, new ISDBField("Last Read", "last_read", FieldType.DateTime, null, true));
            AddChild(cardTable, new ISDBField("Last Reader", "last_reader", FieldType.String, 255, true));
            AddChild(cardTable, new ISDBField("Last Read Status", "last_read_status", FieldType.String, 255, true));
            AddChild(cardTable, new ISDBField("Created", "created", FieldType.DateTime, null, true));
            AddChild(cardTable, new ISDBField("Created By", "created_by", FieldType.String, 255, true));
            AddChild(cardTable, new ISDBField("Updated", "updated", FieldType.DateTime, null, true));
            AddChild(cardTable, new ISDBField("Updated By", "updated_by", FieldType.String, 255, true));
            AddChild(cardTable, new ISDBField("Downloaded", "downloaded", FieldType.DateTime, null, true));
            AddChild(cardTable, new ISDBField("Downloaded By", "downloaded_by", FieldType.String, 255, true));
            AddChild(cardTable, new ISDBField("Download Required", "download_required", FieldType.Boolean, null, true));
            AddChild(cardTable, new ISDBField("Low Battery", "low_battery", FieldType.Boolean, null, true));

            ISDBTable personnelTable = new ISDBTable("Personnel", "extra", "AllPersonnel", true, true, false);
            AddChild(tables, personnelTable);
            AddChild(personnelTable, new ISDBField("Personnel ID", "id", FieldType.Guid, null, true, false, false, true));
            AddChild(personnelTable, new ISDBField("Last Name", "name_last", FieldType.String, 50, true));
            AddChild(personnelTable, new ISDBField("First Name", "name_first", FieldType.String, 50, true));
            AddChild(personnelTable, new ISDBField("Middle Name", "name_middle", FieldType.String, 50, false));
            AddChild(personnelTable, new ISDBField("Name Prefix", "name_prefix", FieldType.String, 50, false));
            AddChild(personnelTable, new ISDBField("Name Suffix", "name_suffix", FieldType.String, 50, false));
            AddChild(personnelTable, new ISDBField("Company", "company", FieldType.String, 50, false));
            AddChild(personnelTable, new ISDBField("Department", "department", FieldType.String, 50, false));
            AddChild(personnelTable, new ISDBField("Title", "job_title", FieldType.String, 50, false));
            AddChild(personnelTable, new ISDBField("Email", "email", FieldType.String, 255, false));
            AddChild(personnelTable, new ISDBField("Work Phone", "phone_work", FieldType.String, 30, false));
            AddChild(personnelTable, new ISDBField("Work Extension", "phone_work_ext", FieldType.String, 20, false));
            AddChild(personnelTable, new ISDBField("Mobile Phone", "phone_mobile", FieldType.String, 30, false));
            AddChild(personnelTable, new ISDBField("Home Phone", "phone_home", FieldType.String, 30, false));
            AddChild(personnelTable, new ISDBField("Address", "address", FieldType.String, 150, false));
            AddChild(personnelTable, new ISDBField("City", "city", FieldType.String, 50, false));
            AddChild(personnelTable, new ISDBField("State or Province", "state_or_prov", FieldType.String, 20, false));
            AddChild(personnelTable, new ISDBField("Postal Code", "postal_code", FieldType.String, 20, false));
            AddChild(personnelTable, new ISDBField("Country", "country", FieldType.String, 50, false));
            AddChild(personnelTable, new ISDBField("Notes", "notes", FieldType.String, null, false));
            AddChild(personnelTable, new ISDBField("Photo", "photo", FieldType.Binary, null, false, false, false, false, SpecialFieldType.Photo));
            AddChild(personnelTable, new ISDBField("Photo Type", "photo_type", FieldType.String, 50, false));
            AddChild(personnelTable, new ISDBField("Signature", "signature", FieldType.Binary, null, false, false, false, false, SpecialFieldType.Signature));
            AddChild(personnelTable, new ISDBField("Signature Type", "signature_type", FieldType.String, 50, false));
            AddChild(personnelTable, new ISDBField("Fingerprint", "fingerprint", FieldType.Binary, null, false, false, false, false, SpecialFieldType.Fingerprint));
            AddChild(personnelTable, new ISDBField("Fingerprint Type", "fingerprint_type", FieldType.String, 50, false));
            AddChild(personnelTable, new ISDBField("User Level", "user_level", FieldType.Int32, null, true));
            AddChild(personnelTable, new ISDBField("Days to Log", "days_to_log", FieldType.Int16, null, true));
            AddChild(personnelTable, new ISDBField("APB Type ID", "apb_type_id", FieldType.Int16, null, true));
            AddChild(personnelTable, new ISDBField("APB Zone ID", "apb_zone_id", FieldType.Int32, null, true));
            AddChild(personnelTable, new ISDBField("APB Violations", "apb_violations", FieldType.Int16, null, true));
            AddChild(personnelTable, new ISDBField("Created", "created", FieldType.String, null, true));
            AddChild(personnelTable, new ISDBField("Created By", "created_by", FieldType.String, 255, true));
            AddChild(personnelTable, new ISDBField("Updated", "updated", FieldType.String, null, true));
            AddChild(personnelTable, new ISDBField("Updated By", "updated_by", FieldType.String, 255, true));
            AddChild(personnelTable, new ISDBField("Room", "room", FieldType.String, 50, true));
            AddChild(personnelTable, new ISDBField("Assigned To", "assigned_to", FieldType.Int16, null, true));
            AddChild(personnelTable, new ISDBField("Admission Date", "admission_date", FieldType.DateTime, null, true));

            ISDBTable scheduledEventTable = new ISDBTable("Scheduled Event", "core", "ScheduledEvent", false, true, false);
            AddChild(tables, scheduledEventTable);
            AddChild(scheduledEventTable, new ISDBField("Scheduled Event ID", "id", FieldType.Guid, null, true, false, false, true));
            AddChild(scheduledEventTable, new ISDBField("Start", "start", FieldType.DateTime, null, true));
            AddChild(scheduledEventTable, new ISDBField("Stop", "stop", FieldType.DateTime, null, true));
            AddChild(scheduledEventTable, new ISDBField("Event ID", "event_id", FieldType.Int32, null, true));
            AddChild(scheduledEventTable, new ISDBField("Active", "active", FieldType.Boolean, null, true));


            ISDBTable vehicleTable = new ISDBTable("Vehicle", "extra", "AllVehicle", true, true, false);
            AddChild(tables, vehicleTable);
            AddChild(vehicleTable, new ISDBField("Vehicle ID", "id", FieldType.Guid, null, true, false, false, true));
            AddChild(vehicleTable, new ISDBField("Personnel ID", "personnel_id", FieldType.Guid, null, true, false, true, false));
            AddChild(vehicleTable, new ISDBField("Make", "make", FieldType.String, 50, true));
            AddChild(vehicleTable, new ISDBField("Model", "model", FieldType.String, 50, true));
            AddChild(vehicleTable, new ISDBField("Color", "color", FieldType.String, 50, true));
            AddChild(vehicleTable, new ISDBField("Accent Color", "accent_color", FieldType.String, 50, true));
            AddChild(vehicleTable, new ISDBField("State or Province", "state_or_prov", FieldType.String, 50, true));
            AddChild(vehicleTable, new ISDBField("Tag", "tag", FieldType.String, 50, true));
            AddChild(vehicleTable, new ISDBField("Sticker", "sticker", FieldType.String, 50, true));
            AddChild(vehicleTable, new ISDBField("Year", "year", FieldType.Int16, null, true));
            AddChild(vehicleTable, new ISDBField("Notes", "notes", FieldType.String, null, false));

            // Linking happens after every field exists because GetField must find them. Both child
            // tables point at the same Personnel id field.
            ISDBField personnelPkey = personnelTable.GetField("id");
            foreach (var childTable in new ISDBTable[] { cardTable, vehicleTable })
            {
                ISDBField personnel_id1 = childTable.GetField("personnel_id");
                personnel_id1.ForeignKeyTargetTable = personnelTable;
                personnel_id1.ForeignKeyTargetField = personnelPkey;
            }
        }

        /// <summary>
        /// Re-imports install-path files into the cached application folders. Entries are kept by
        /// name, so a repeat call adds only new files. CreateRoots must have run so the Root_
        /// folders are set.
        /// </summary>
        public void AddProductFiles()
        {
            AddProductImages(Root_ApplicationImages, new DirectoryInfo(Path.Combine(ProductInfo.Current.InstallPath, "Images")));
            AddProductSounds(Root_ApplicationSounds, new DirectoryInfo(Path.Combine(ProductInfo.Current.InstallPath, "Sounds")));
            AddProductDocumentation(Root_ApplicationDocumentation, new DirectoryInfo(Path.Combine(ProductInfo.Current.InstallPath, "Documentation")));
            AddProductReports(Root_ApplicationReports, new DirectoryInfo(Path.Combine(ProductInfo.Current.InstallPath, "Reports")));
        }

        /// <summary>
        /// Installs newDatabase as the internal database. If the databases placeholder already has
        /// a child, the first child is updated from newDatabase and newDatabase itself is not
        /// attached. Otherwise newDatabase is attached and given the standard tables, and new Card
        /// Data and Vehicle Data screens are built from it.
        /// </summary>
        public void CreateOrUpdateMainDatabase(ISDatabase newDatabase)
        {
            newDatabase.IsInternal = true;
            
            // Falls back to a search under project child 0 when roots have not been cached.
            var databases = Root_Databases ?? FindPlaceholderOfType(Children[0], PlaceholderType.Root, typeof(ISDatabase));
            if (databases.Count > 0)
            {
                ISDatabase existingDB = (ISDatabase)databases[0];
                existingDB.UpdateFrom(newDatabase);
            }
            else
            {
                AddChild(databases, newDatabase);
                CreateCardDatabaseChildren(newDatabase);

                var cardholderScreensRoot = Root_CardDataScreens ?? FindPlaceholderOfType(Children[3], PlaceholderType.Root, typeof(ISCardDataScreen));

                // In a tree built by CreateChildren the first user is the master user. Unlike the
                // two roots above, Root_Users has no fallback and must be cached.
                ISUser masterUser = (ISUser)Root_Users[0];
                var cardScreen = AddChild(cardholderScreensRoot, CreateCardDataScreen(newDatabase));
                var notusedvehnicleScreen = AddChild(cardholderScreensRoot, CreateVehicleDataScreen(newDatabase));
                masterUser.CardPages.Add(cardScreen);

            }
        }

        /// <summary>
        /// Mirrors a directory tree into image nodes. Each subdirectory becomes a static
        /// placeholder of the same name, or reuses one, and is processed recursively. Each file
        /// becomes an ISImage with its full path unless a child with that name already exists. An
        /// exception is written to debug output and ends work on that directory, while the caller's
        /// loop over sibling directories continues.
        /// </summary>
        private void AddProductImages(ISObject parent, DirectoryInfo directoryInfo)
        {
            try
            {
                foreach (var childDirectory in directoryInfo.GetDirectories())
                {
                    var childPlaceholder = parent.GetChild<ISPlaceholder>(childDirectory.Name);
                    if (childPlaceholder == null)
                        childPlaceholder = AddPlaceholder(childDirectory.Name, PlaceholderType.StaticRoot, typeof(ISImage), parent);
                    AddProductImages(childPlaceholder, childDirectory);
                }

                var files = directoryInfo.GetFiles();
                foreach (var file in files)
                {
                    var dbEntry = parent.GetChild<ISImage>(file.Name);
                    if (dbEntry == null)
                    {
                        dbEntry = new ISImage() { Name = file.Name, Path = file.FullName };
                        AddChild(parent, dbEntry);
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine("error: " + ex);
            }
        }
        /// <summary>
        /// Same directory mirroring as AddProductImages, creating ISSound nodes under ISSound
        /// placeholders.
        /// </summary>
        private void AddProductSounds(ISObject parent, DirectoryInfo directoryInfo)
        {
            try
            {
                foreach (var childDirectory in directoryInfo.GetDirectories())
                {
                    var childPlaceholder = parent.GetChild<ISPlaceholder>(childDirectory.Name);
                    if (childPlaceholder == null)
                        childPlaceholder = AddPlaceholder(childDirectory.Name, PlaceholderType.StaticRoot, typeof(ISSound), parent);
                    AddProductSounds(childPlaceholder, childDirectory);
                }

                var files = directoryInfo.GetFiles();
                foreach (var file in files)
                {
                    var dbEntry = parent.GetChild<ISSound>(file.Name);
                    if (dbEntry == null)
                    {
                        dbEntry = new ISSound() { Name = file.Name, Path = file.FullName };
                        AddChild(parent, dbEntry);
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine("error: " + ex);
            }
        }
        /// <summary>
        /// Same mirroring for ISDocument nodes, followed by a second pass over the same directory.
        /// </summary>
        private void AddProductDocumentation(ISObject parent, DirectoryInfo directoryInfo)
        {
            try
            {
                foreach (var childDirectory in directoryInfo.GetDirectories())
                {
                    var childPlaceholder = parent.GetChild<ISPlaceholder>(childDirectory.Name);
                    if (childPlaceholder == null)
                        childPlaceholder = AddPlaceholder(childDirectory.Name, PlaceholderType.StaticRoot, typeof(ISDocument), parent);
                    AddProductDocumentation(childPlaceholder, childDirectory);
                }

                var files = directoryInfo.GetFiles();
                foreach (var file in files)
                {
                    var dbEntry = parent.GetChild<ISDocument>(file.Name);
                    if (dbEntry == null)
                    {
                        dbEntry = new ISDocument() { Name = file.Name, Path = file.FullName };
                        AddChild(parent, dbEntry);
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine("error: " + ex);
            }


            // After import, deletes the first subdirectory named "RTU Guides" from disk.
            // DirectoryInfo.Delete without arguments fails on a non-empty directory, and that
            // exception is only written to debug output.
            try
            {
                foreach (var childDirectory in directoryInfo.GetDirectories())
                {
                    if (childDirectory.Name == "RTU Guides")
                    {
                        childDirectory.Delete();
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine("error: " + ex);
            }
        }

        /// <summary>
        /// Same mirroring for ISReport nodes.
        /// </summary>
        private void AddProductReports(ISObject parent, DirectoryInfo directoryInfo)
        {
            try
            {
                foreach (var childDirectory in directoryInfo.GetDirectories())
                {
                    var childPlaceholder = parent.GetChild<ISPlaceholder>(childDirectory.Name);
                    if (childPlaceholder == null)
                        childPlaceholder = AddPlaceholder(childDirectory.Name, PlaceholderType.StaticRoot, typeof(ISReport), parent);
                    AddProductReports(childPlaceholder, childDirectory);
                }

                var files = directoryInfo.GetFiles();
                foreach (var file in files)
                {
                    var dbEntry = parent.GetChild<ISReport>(file.Name);
                    if (dbEntry == null)
                    {
                        dbEntry = new ISReport() { Name = file.Name, Path = file.FullName };
                        AddChild(parent, dbEntry);
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine("error: " + ex);
            }
        }

        /// <summary>
        /// Moves a screen object and its whole subtree by (x, y). When row or col is not -1, it
        /// adds multiples of the object's own size plus a 3-unit gap: row moves x and col moves y,
        /// so row 2 on an object 100 wide adds 206 to x. The recursive calls pass neither, so
        /// children move by the same final offset.
        /// </summary>
        private void OffsetObject(ISScreenObject screenObj, int x, int y,
                                        int row = -1, int col = -1)
        {
            if(row != -1)
                x += row * ((int)screenObj.Width + 3);
            if(col != -1)
                y += col * ((int)screenObj.Height + 3);
            screenObj.Left += x;
            screenObj.Top += y;
            // The foreach cast requires every child to be an ISScreenObject.
            foreach (ISScreenObject childObj in screenObj)
                OffsetObject(childObj, x, y);
        }

        /// <summary>
        /// Sets one user level on a node and every descendant, replacing whatever was there.
        /// </summary>
        public void SetAllUserLevel(ISObject root, ISUserLevel userLevel)
        {
            root.UserLevel = userLevel;

            foreach (ISObject child in root)
                SetAllUserLevel(child, userLevel);
        }

        /// <summary>
        /// Returns a new instance on each call, so callers can modify it without affecting others.
        /// </summary>
        public static TextFormat GetDefaultFont()
        {
            return new TextFormat("Segoe UI", FontStyles.Normal, FontWeights.Normal, FontStretches.Normal, 8.0, false, false);
        }

        #region Searching

        /// <summary>
        /// Depth-first, pre-order search below parent; parent itself is not tested. It looks for a
        /// placeholder with both the given PlaceholderType and data type. A node's subtree is
        /// searched before its later siblings, and the first match is returned, or null.
        /// </summary>
        public ISPlaceholder FindPlaceholderOfType(ISObject parent, PlaceholderType placeholderType, Type dataType)
        {
            foreach (var child in parent)
            {
                if (child is ISPlaceholder &&
                    ((ISPlaceholder)child).PlaceholderType == placeholderType &&
                    ((ISPlaceholder)child).DataType == dataType)
                    return (ISPlaceholder)child;

                var found = FindPlaceholderOfType(child, placeholderType, dataType);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Looks only at parent's direct children and returns the first RTU with the given special
        /// type, or null.
        /// </summary>
        public ISRTU FindSpecialRTUOfType(ISObject parent, SpecialRTUType specialRTUType)
        {
            foreach (var child in parent)
            {
                if (child is ISRTU && ((ISRTU)child).SpecialRTUType == specialRTUType)
                    return (ISRTU)child;
            }
            return null;
        }
        #endregion

        #region Clone/Deletion
        /// <summary>
        /// Copies a node by serializing it and deserializing it against this project, then sets the
        /// copy's Project. With cloneChildren, each child of the source is cloned recursively and
        /// appended to the copy. This method assigns no ID and no Parent, so the copy still has to
        /// go through AddChild or SetObjID.
        /// </summary>
        public ISObject Clone(ISObject source, bool cloneChildren = false)
        {
            ISObject result = null;

            var stream = ISSerialization.Serialize(source, this, false);
            // The stream is rewound so deserialization reads from its start.
            stream.Seek(0, SeekOrigin.Begin);
            result = ISSerialization.Deserialize(stream, this) as ISObject;
            stream.Dispose();

            result.Project = source.Project;
            if (cloneChildren)
            {
                foreach (ISObject child in source)
                {
                    ISObject clonedChild = Clone(child, true);
                    result.Add(clonedChild);
                }
            }

            return result;
        }

        /// <summary>
        /// Walks target's subtree; each node whose RemoveExternalRefs reports a change is appended
        /// to changes.
        /// </summary>
        public void RemoveReferences(ISObject target, List<ISObject> nodes, List<ISObject> changes)
        {
            if (target.RemoveExternalRefs(nodes))
                changes.Add(target);

            foreach (var child in target.Children)
                RemoveReferences(child, nodes, changes);
        }

        /// <summary>
        /// Single-node form. Unlike DeleteNodes, it strips references by default.
        /// </summary>
        public List<ISObject> DeleteNode(ISObject node, bool removeReferences = true)
        {
            return DeleteNodes(new List<ISObject> { node }, removeReferences);
        }

        /// <summary>
        /// Removes nodes from the tree, frees their IDs, and returns the nodes whose references
        /// were changed. With removeReferences, references to the nodes and to all their
        /// descendants are stripped across the project first, while the nodes are still attached.
        /// Each node must have a Parent.
        /// </summary>
        public List<ISObject> DeleteNodes(List<ISObject> nodes, bool removeReferences = false)
        {
            List<ISObject> changes = new List<ISObject>();
            if (removeReferences)
            {
                List<ISObject> nodesDescendants = new List<ISObject>();
                nodesDescendants.AddRange(nodes);
                foreach (var node in nodes)
                    GetAllDescendants(node, nodesDescendants);
                // The project is the scan root, so nodes anywhere in the tree that point into the
                // deleted subtrees are cleaned.
                RemoveReferences(Project, nodesDescendants, changes);
            }

            foreach (var node in nodes)
            {
                node.Parent.Remove(node);
                RemoveObjIDFromArray(node);
            }
            return changes;
        }
        #endregion

        /// <summary>
        /// Reports whether an action should be hidden. Most listed actions return true outright.
        /// One group is hidden unless some RTU under system layout supports it. The remaining cases
        /// and the default fall through to false.
        /// </summary>
        public bool IsActionHidden(ActionType action)
        {
            switch (action)
            {
                case ActionType.PushScreen:
                case ActionType.PopScreen:
                case ActionType.OpenDlg:
                case ActionType.ResetDlg:
                case ActionType.SetOnPush:
                case ActionType.PressButton:
                case ActionType.ReleaseButton:
                case ActionType.IntercomCall:
                case ActionType.IntercomSet:
                case ActionType.Open:
                case ActionType.Lock:
                case ActionType.Unlock:
                case ActionType.Normal:
                case ActionType.Arm:
                case ActionType.Disarm:
                case ActionType.NoZone:
                case ActionType.StartTimerXXX:
                case ActionType.StopTimerXXX:
                    return true;
                case ActionType.Shunt:
                case ActionType.Unshunt:
                case ActionType.Macro:
                case ActionType.RunMacro1:
                case ActionType.RunMacro2:
                case ActionType.RunMacro3:
                case ActionType.RunMacro4:
                case ActionType.RunMacro5:
                case ActionType.RunMacro6:
                case ActionType.RunMacro7:
                case ActionType.RunMacro8:
                case ActionType.CleanScreen:
                case ActionType.ShuntAlarm:
                case ActionType.ClearShunt:
                case ActionType.ShuntSet:
                case ActionType.GroupSet:
                case ActionType.GroupSetAll:
                case ActionType.GroupClearAll:
                case ActionType.GroupSetOn:
                case ActionType.GroupSetOff:
                case ActionType.StartRecordEvent:
                case ActionType.StopRecordEvent:
                case ActionType.LoadProgram:
                case ActionType.FailOver:
                case ActionType.Page:
                case ActionType.ShuntDoorForced:
                case ActionType.UnshuntDoorForced:
                case ActionType.ShuntDOTL:
                case ActionType.UnshuntDOTL:
                case ActionType.ShuntDUTL:
                case ActionType.UnshuntDUTL:
                case ActionType.PreviousScreen:
                case ActionType.SwitchLang:
                case ActionType.TrainingSetOn:
                case ActionType.TrainingSetOff:
                case ActionType.TrainingPulse:
                case ActionType.TrainingZoneAlarm:
                case ActionType.TrainingZoneFail:
                case ActionType.TrainingZoneTamper:
                case ActionType.TrainingZoneNormal:
                case ActionType.TrainingZoneCameras:
                case ActionType.DisplayNext:
                case ActionType.DisplayPrev:
                case ActionType.PopUpOperatorInstr:
                case ActionType.PopOffOperatorInstr:
                case ActionType.PopUpTraining:
                case ActionType.PopOffTraining:
                case ActionType.PopUpSchedules:
                case ActionType.PopOffSchedules:
                case ActionType.PopUpRunModeCardMod:
                case ActionType.PopOffRunModeCardMod:
                    return true;
                case ActionType.LoadZero:
                case ActionType.LoadLow:
                case ActionType.LoadHigh:
                case ActionType.LoadMax:
                case ActionType.AddPreset:
                case ActionType.FlipOutput:
                case ActionType.AutoDecrementSecond:
                case ActionType.AutoDecrementMinute:
                case ActionType.ClearAutoIncrementDecrement:
                case ActionType.AutoIncrementSecond:
                case ActionType.AutoIncrementMinute:
                case ActionType.OverrideTPControl:
                case ActionType.SuspendTPControl:
                case ActionType.RestoreTPControl:
                case ActionType.BulkModify:
                    // The search goes exactly three levels down (site, area, RTU) and stops at the
                    // first RTU that supports the action. The foreach casts require those node
                    // types at each level.
                    foreach (ISSite site in Root_SystemLayout)
                        foreach (ISArea area in site)
                            foreach (ISRTU rtu in area)
                                if (rtu.SupportsAction(action))
                                    return false;
                    return true;
                case ActionType.LiveCompare:
                case ActionType.PopUpVideo:
                case ActionType.PopOffVideo:
                case ActionType.PopUpCamera:
                case ActionType.SwitchInputs:
                case ActionType.NetworkVideo:
                case ActionType.PlayVideo:
                case ActionType.PauseVideo:
                case ActionType.StopVideo:
                case ActionType.StartRecording:
                case ActionType.StopRecording:
                    return true;
                // These cases, and any value not listed, leave the switch and return false.
                case ActionType.SetOn:
                    break;
                case ActionType.SetOff:
                    break;
                case ActionType.Pulse:
                    break;
                case ActionType.Toggle:
                    break;
                case ActionType.ForceOn:
                    break;
                case ActionType.ForceOff:
                    break;
                case ActionType.ClearForce:
                    break;
                case ActionType.PopUp:
                    break;
                case ActionType.PopOff:
                    break;
                case ActionType.ForceMask:
                    break;
                case ActionType.MaskComputer:
                    break;
                case ActionType.MoveFirst:
                    break;
                case ActionType.MovePrevious:
                    break;
                case ActionType.MoveNext:
                    break;
                case ActionType.MoveLast:
                    break;
                case ActionType.RecordAdd:
                    break;
                case ActionType.RecordChange:
                    break;
                case ActionType.RecordDelete:
                    break;
                case ActionType.RecordCancel:
                    break;
                case ActionType.RecordSave:
                    break;
                case ActionType.LiveVideo:
                    break;
                case ActionType.SelectEvent:
                    break;
                case ActionType.AckEvent:
                    break;
                case ActionType.ClearEvent:
                    break;
                case ActionType.CurrentEvent:
                    break;
                case ActionType.UpEvent:
                    break;
                case ActionType.DownEvent:
                    break;
                case ActionType.AckAllEvent:
                    break;
                case ActionType.ClearAllEvent:
                    break;
                case ActionType.SendCommand:
                    break;
                case ActionType.IncrementCounter:
                    break;
                case ActionType.DecrementCounter:
                    break;
                case ActionType.ResetCounter:
                    break;
                case ActionType.StartTimer:
                    break;
                case ActionType.KillTimer:
                    break;
                case ActionType.ForceTimer:
                    break;
                case ActionType.VirtualizePanel:
                    break;
                case ActionType.UnvirtualizePanel:
                    break;
                case ActionType.OnlineDriver:
                    break;
                case ActionType.OfflineDriver:
                    break;
                case ActionType.ForceRoutingMask:
                    break;
                case ActionType.LockWorkstation:
                    break;
                case ActionType.UnlockWorkstation:
                    break;
                case ActionType.ZoneReport:
                    break;
                case ActionType.MusterReport:
                    break;
                case ActionType.StartMustering:
                    break;
                case ActionType.StopMustering:
                    break;
                case ActionType.OverrideInterlock:
                    break;
                case ActionType.LockDoor:
                    break;
                case ActionType.UnlockDoor:
                    break;
                case ActionType.PulseDoor:
                    break;
                case ActionType.SwitchEntryCamera:
                    break;
                case ActionType.SwitchExitCamera:
                    break;
                case ActionType.ConnEntryIntercom:
                    break;
                case ActionType.DiscEntryIntercom:
                    break;
                case ActionType.ConnExitIntercom:
                    break;
                case ActionType.DiscExitIntercom:
                    break;
                case ActionType.StartEntryAlarm:
                    break;
                case ActionType.StopEntryAlarm:
                    break;
                case ActionType.StartExitAlarm:
                    break;
                case ActionType.StopExitAlarm:
                    break;
                case ActionType.SelectTopEvent:
                    break;
                case ActionType.StartScript:
                    break;
                case ActionType.StopScript:
                    break;
                case ActionType.PauseScript:
                    break;
                case ActionType.ResumeScript:
                    break;
                case ActionType.SelectZone:
                    break;
                case ActionType.DeselectZone:
                    break;
                case ActionType.AckZone:
                    break;
                case ActionType.ProcessZone:
                    break;
                case ActionType.AccessZone:
                    break;
                case ActionType.SecureZone:
                    break;
                case ActionType.Validate:
                    break;
                default:
                    break;
            }

            return false;
        }

        /// <summary>
        /// Lazily yields RTUs of a special type found exactly at site, area, RTU depth below system
        /// layout. None yields nothing.
        /// </summary>
        public IEnumerable<ISRTU> SpecialRTUs(SpecialRTUType rtuType)
        {
            if (rtuType == SpecialRTUType.None)
                yield break;

            foreach(ISObject site in Root_SystemLayout)
                foreach (ISObject area in site)
                    foreach (ISObject rtu in area)
                        if (rtu is ISRTU && ((ISRTU)rtu).SpecialRTUType == rtuType)
                            yield return rtu as ISRTU;
        }

        /// <summary>
        /// Moves a node to a new position among its siblings and renumbers every sibling's Index.
        /// For siblings A, B, C with A moved to 2, removal leaves B, C, insertion gives B, C, A,
        /// and the indexes become 0, 1, 2.
        /// </summary>
        public void ChangeIndex(uint targetID, UInt16 newIndex)
        {
            ISObject node = Project.FindNodeByID(targetID);
            node.Parent.Remove(node);
            node.Index = newIndex;
            node.Parent.Insert(node.Index, node);
            for (UInt16 index = 0; index < node.Parent.Count; index++)
                node.Parent[index].Index = index;
        }

        /// <summary>
        /// Decides whether access groups apply, recursing from node, or from the project when node
        /// is null. It returns true if a host-controlled APB door exists among the door constructs,
        /// or if a node below has a reader with access entries or reports CanAddToAccessGroup.
        /// </summary>
        public bool HasAccessGroups(ISObject node = null)
        {
            if (node == null)
                node = this;

            foreach (ISObject doorGroup in Project.Root_Doors)
                foreach (ISDoorConstruct door in doorGroup)
                    if (door.DoorType == DoorType.APBDoor && door.HostControlled)
                        return true;

            //Hmmm, the ChimeraLX access panel is resource limited. In this case, the enterence side reader will be a child or an 
            //APRDuplexRTU of the access panel. The exit side reader will be a child of the access panel. To confuse things even more, 
            //the APBZones require object be parented to an RTU as well. To keep performance good, we need to only allow the first check above,
            //down the tree on a ChimeraLX. The below check will only be needed if there is an RTU that has no ChimeraLX and has a child reader
            if (node is ISAccessPanelRTU && ((ISAccessPanelRTU)node).AccessEntryParent != null)
                return false;

            // Each child's subtree is searched before that child's own reader and
            // CanAddToAccessGroup tests.
            foreach (var child in node)
            {
                if (HasAccessGroups(child))
                    return true;

                if (child is ISReader && ((ISReader)child).HasAccessEntries)
                    return true;

                if (child.CanAddToAccessGroup)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Collects the direct children of the access groups root, then the children of each access
        /// panel's AccessEntryParent found at site, area, RTU depth.
        /// </summary>
        public List<ISObject> GetAccessEntries()
        {
            List<ISObject> entries = new List<ISObject>();
            foreach (ISObject group in Root_AccessGroups)
                entries.Add(group);
            foreach (ISObject site in Root_SystemLayout)
            {
                foreach (ISObject area in site)
                {
                    // The foreach cast requires every node at this depth to be an ISRTU.
                    foreach (ISRTU rtu in area)
                    {
                        if (rtu is ISAccessPanelRTU && ((ISAccessPanelRTU)rtu).AccessEntryParent != null)
                        {
                            foreach (var child in ((ISAccessPanelRTU)rtu).AccessEntryParent)
                                entries.Add(child);
                        }
                    }
                }
            }
            return entries;
        }

        /// <summary>
        /// Collects ISReader nodes exactly two levels below each access panel RTU, then appends
        /// every APB zone from each APB zone group.
        /// </summary>
        public List<ISObject> GetReaders()
        {
            List<ISObject> readers = new List<ISObject>();
            foreach (ISObject site in Root_SystemLayout)
            {
                foreach (ISObject area in site)
                {
                    foreach (ISRTU rtu in area)
                    {
                        if (rtu is ISAccessPanelRTU)
                        {
                            foreach (var child in rtu)
                            {
                                foreach (var grandchild in child)
                                {
                                    if (grandchild is ISReader)
                                        readers.Add(grandchild);
                                }
                            }
                        }
                    }
                }
            }

            foreach (ISObject apbZoneGroup in Root_APBZones)
            {
                foreach (ISAPBZone apbZone in apbZoneGroup)
                    readers.Add(apbZone);
            }

            return readers;
        }

        /// <summary>
        /// Runs UpgradeNecessaryCheck over a subtree in pre-order. With no node, it starts with the
        /// project's own override and then walks each child subtree.
        /// </summary>
        public void CheckForUpgradeNecessary(ISObject node = null)
        {
            if (node != null)
            {
                node.UpgradeNecessaryCheck();
                foreach (var child in node)
                    CheckForUpgradeNecessary(child);
            }
            else
            {
                UpgradeNecessaryCheck();

                foreach (var child in this)
                    CheckForUpgradeNecessary(child);
            }
        }

        /// <summary>
        /// Migrates an older tree in place and returns null. In order, it fixes the data types of
        /// the access group, door and shared screen object placeholders, groups APB zones, turns
        /// sounds under Panel Guides into documents, pads priorities, converts the event-formatter
        /// placeholder, adds hover texts, deletes four theme images and converts popup screens. It
        /// needs CreateRoots to have run and the child positions CreateChildren sets.
        /// </summary>
        public override List<ISObject> UpgradeNecessaryCheck()
        {
            ISPlaceholder existingAccessGroups = Root_CardholderControl[0] as ISPlaceholder;
            // DataTypeString is written to change the type, and the Root_ cache is pointed at the
            // same node.
            if(existingAccessGroups.DataType != typeof(ISAccessGroup))
            {
                existingAccessGroups.DataTypeString = typeof(ISAccessGroup).ToString();
                Root_AccessGroups = existingAccessGroups;
            }

            // Doors is the sixth constructs child; it is forced to a Root placeholder of door
            // construct groups.
            var door = Root_Constructs[5] as ISPlaceholder;
            if (door.DataType != typeof(ISDoorConstructGroup) || door.PlaceholderType != PlaceholderType.Root)
            {
                door.PlaceholderType = PlaceholderType.Root;
                door.DataTypeString = typeof(ISDoorConstructGroup).ToString();
                Root_Doors = door;
            }

            // A RootWithGroups APB placeholder means this step already ran. Otherwise the Root
            // form is found and converted, and if its first child is a zone, a new group is
            // appended and each direct zone child moves into it. The index advances only past
            // non-zones because removal shifts the next item down: with [z1, z2, g], both zones
            // move and index 0 then holds g.
            ISPlaceholder apbZones = FindPlaceholderOfType(Root_Constructs, PlaceholderType.RootWithGroups, typeof(ISAPBZone));
            if (apbZones == null)
            {
                apbZones = FindPlaceholderOfType(Root_Constructs, PlaceholderType.Root, typeof(ISAPBZone));
                if(apbZones.PlaceholderType != PlaceholderType.RootWithGroups)
                    apbZones.PlaceholderType = PlaceholderType.RootWithGroups;
                if (apbZones.Children.Count > 0 && apbZones.Children[0] is ISAPBZone)
                {
                    var group = apbZones.CreateChild() as ISPlaceholder;
                    AddChild(apbZones, group);
                    for (int childIndex = 0; childIndex < apbZones.Count; /* no inc */ )
                        if (apbZones[childIndex] is ISAPBZone)
                        {
                            var apbZone = apbZones[childIndex] as ISAPBZone;
                            apbZones.Remove(apbZone);
                            // The zone goes straight into the group's Children with its Parent set
                            // by hand, bypassing AddChild, so it keeps its existing ID.
                            group.Children.Add(apbZone);
                            apbZone.Parent = group;
                        }
                        else
                            childIndex++;
                }
                Root_APBZones = apbZones;
            }

            var sharedScreenObjects = Root_ScreenControl[3] as ISPlaceholder;
            if (sharedScreenObjects.DataType != typeof(ISSharedScreenObject))
            {
                sharedScreenObjects.DataTypeString = typeof(ISSharedScreenObject).ToString();
                Root_SharedScreenObjects = sharedScreenObjects;
            }

            // Each ISSound under Panel Guides becomes an ISDocument with the same name and path.
            // The sound is deleted at its position and the document appended at the end, so the
            // index stays put and later reaches the appended documents, which it passes over.
            var panelGuidesApp = Root_ApplicationDocumentation.GetChild<ISObject>("Panel Guides");
            if (panelGuidesApp != null)
            {
                for (int childIndex = 0; childIndex < panelGuidesApp.Count; /* no inc */)
                    if (panelGuidesApp[childIndex] is ISSound)
                    {
                        ISDocument newDoc = new ISDocument();
                        newDoc.Name = panelGuidesApp[childIndex].Name;
                        newDoc.Path = ((ISSound)panelGuidesApp[childIndex]).Path;
                        DeleteNode(panelGuidesApp[childIndex], true);
                        AddChild(panelGuidesApp, newDoc);
                    }
                    else
                        childIndex++;
            }

            //Has to be done before root emergency.
            if (Root_Priorities.Count < 5)
            {
                // Pads to four priorities with black "Unused" entries, then appends Emergency. A
                // tree with two priorities ends with five: two existing, two Unused, then
                // Emergency. A tree with five or more is left alone.
                while (Root_Priorities.Count < 4)
                {
                    ISPriority priority = new ISPriority();
                    priority.Name = "Unused";
                    priority.QueueColor = Colors.Black;
                    AddChild(Root_Priorities, priority);
                }
                ISPriority emergencyPriority = new ISPriority();
                emergencyPriority.Name = "Emergency";
                emergencyPriority.QueueColor = Colors.Red;
                AddChild(Root_Priorities, emergencyPriority);
            }

            // The replacement keeps the old node's ID, index, user level and notes and adopts its
            // children. It takes the old node's place in setup and in ObjectArray, and
            // Old_Root_EventFormatters is cleared so the step is skipped on later passes.
            if (Old_Root_EventFormatters != null)
            {
                ISEventFormatters newRoot = new ISEventFormatters();
                newRoot.Project = this;
                newRoot.Parent = Root_Setup;
                newRoot.ID = Old_Root_EventFormatters.ID;
                newRoot.Index = Old_Root_EventFormatters.Index;
                newRoot.UserLevel = Old_Root_EventFormatters.UserLevel;
                newRoot.Notes = Old_Root_EventFormatters.Notes;
                foreach (ISEventFormatter child in Old_Root_EventFormatters)
                {
                    newRoot.Add(child);
                    child.Parent = newRoot;
                }
                Root_Setup.Remove(Old_Root_EventFormatters);
                Root_Setup.Insert(newRoot.Index, newRoot);
                ObjectArray[(int)newRoot.ID] = newRoot;
                Root_EventFormatters = newRoot;
                Old_Root_EventFormatters = null;
            }

            // Trees without a hover text root get one appended to screen control.
            if (Root_HoverText == null)
                Root_HoverText = AddPlaceholder("Hover Texts", PlaceholderType.RootWithGroups, typeof(ISHoverText), Root_ScreenControl);

            // Four icon images are removed from one theme subfolder, as files on disk and as
            // nodes.
            var themesFolder = Root_ApplicationImages.FindChild<ISObject>("Themes", true);
            if (themesFolder != null)
            {
                var residentGuardTheme = themesFolder.FindChild<ISObject>("Cuddles - Resident Guard", true);
                if (residentGuardTheme != null)
                {
                    RemoveApplicationImage(residentGuardTheme, "BandGrayIcon.png");
                    RemoveApplicationImage(residentGuardTheme, "BandPinkIcon.png");
                    RemoveApplicationImage(residentGuardTheme, "BandRemovalGrayIcon.png");
                    RemoveApplicationImage(residentGuardTheme, "BandRemovalPinkIcon.png");
                }
            }

            // Each child of the popup screens root is treated as a group placeholder and its data
            // type is corrected. Any child whose exact type is ISScreen (subclasses are left
            // alone) is replaced by an ISPopupScreen with the same name, ID, index, size, colour,
            // user level and notes, which adopts the old screen's children.
            foreach (ISPlaceholder popupScreenRoot in Root_PopupScreens)
            {
                if (popupScreenRoot.DataType != typeof(ISPopupScreen))
                    popupScreenRoot.DataTypeString = typeof(ISPopupScreen).ToString();
                for (int screenIndex = 0; screenIndex < popupScreenRoot.Count; screenIndex++)
                    if (popupScreenRoot[screenIndex].GetType() == typeof(ISScreen))
                    {
                        ISScreen oldScreen = popupScreenRoot[screenIndex] as ISScreen;
                        ISPopupScreen newScreen = new ISPopupScreen();
                        newScreen.Name = oldScreen.Name;
                        newScreen.UserLevel = oldScreen.UserLevel;
                        newScreen.BackgroundColor = oldScreen.BackgroundColor;
                        newScreen.Width = oldScreen.Width;
                        newScreen.Height = oldScreen.Height;
                        newScreen.Project = this;
                        newScreen.Parent = popupScreenRoot;
                        newScreen.ID = oldScreen.ID;
                        newScreen.Index = oldScreen.Index;
                        newScreen.UserLevel = oldScreen.UserLevel;
                        newScreen.Notes = oldScreen.Notes;
                        foreach (ISScreenObject child in oldScreen)
                        {
                            newScreen.Add(child);
                            child.Parent = newScreen;
                        }
                        // The old screen is cleared so its child list no longer holds the moved
                        // objects.
                        oldScreen.Clear();
                        popupScreenRoot.Remove(oldScreen);
                        // The insert at the saved index after the removal puts the new screen in
                        // the old one's position, where the loop index now points.
                        popupScreenRoot.Insert(newScreen.Index, newScreen);
                        ObjectArray[(int)newScreen.ID] = newScreen;
                    }
            }


            return null;
        }

        /// <summary>
        /// Walks a subtree and repairs LiveVideo actions, both in I/O point queue and automated
        /// action arrays and in every state of screen objects.
        /// </summary>
        public void FindVideoDisplays(ISObject target)
        {
            if (target is ISIOPoint)
            {
                CheckActionGrid(((ISIOPoint)target).QueueActionArrays);
                CheckActionGrid(((ISIOPoint)target).AutomatedActionArrays);
            }
            else if (target is ISScreenObject)
            {
                foreach (ObjectState state in ((ISScreenObject)target).States)
                    CheckActionGrid(state.ActionArrays);
            }

            for (int childIndex = 0; childIndex < target.Count; childIndex++)
                FindVideoDisplays(target[childIndex]);
        }

        public void CheckActionGrid(ComboActionArray actions)
        {
            foreach (ActionArray action in actions)
                CheckActionGrid(action);
        }

        /// <summary>
        /// A LiveVideo action whose target is not an ISVideoDisplay gets an ISVideoDisplay in that
        /// object's place. The replacement keeps ID, name, index, user level, position, size,
        /// project and parent. It is inserted at the old index before the old object is removed and
        /// takes over its ObjectArray slot. If an earlier action already replaced the object, the
        /// slot holds the video display and only the target is updated.
        /// </summary>
        public void CheckActionGrid(ActionArray actions)
        {
            foreach (ActionItem item in actions)
                if (item.Action == ActionType.LiveVideo && item.Target != null &&
                    !(item.Target is ISVideoDisplay))
                {
                    ISScreenObject oldSO = item.Target as ISScreenObject;
                    if (!(ObjectArray[(int)oldSO.ID] is ISVideoDisplay))
                    {
                        ISVideoDisplay newVO = new ISVideoDisplay();
                        newVO.ID = oldSO.ID;
                        newVO.Name = oldSO.Name;
                        newVO.Index = oldSO.Index;
                        newVO.UserLevel = oldSO.UserLevel;
                        newVO.Left = oldSO.Left;
                        newVO.Top = oldSO.Top;
                        newVO.Width = oldSO.Width;
                        newVO.Height = oldSO.Height;
                        newVO.Project = oldSO.Project;
                        newVO.Parent = oldSO.Parent;
                        oldSO.Parent.Insert(oldSO.Index, newVO);
                        oldSO.Parent.Remove(oldSO);
                        ObjectArray[(int)oldSO.ID] = newVO;
                        item.Target = newVO;
                    }
                    else
                        item.Target = ObjectArray[(int)oldSO.ID];
                }
        }

        /// <summary>
        /// Deletes the image file from disk, then removes its node with reference cleanup. Nothing
        /// happens when no image of that name is found below parent.
        /// </summary>
        public void RemoveApplicationImage(ISObject parent, string name)
        {
            var image = parent.FindChild<ISImage>(name, true);
            if (image != null)
            {
                File.Delete(image.Path);
                DeleteNode(image);
            }
        }

        /// <summary>
        /// A cached root is hidden when setup marks it hidden. Otherwise the nearest ancestor with
        /// HasHiddenChildren decides through its IsHidden test for this node, and ancestors above
        /// it are not consulted. With no such ancestor the node is visible.
        /// </summary>
        public bool IsTreeNodeHidden(ISObject node)
        {
            if (IsRoot(node) && Root_Setup.IsRootHidden(node))
                return true;
            for (ISObject parent = node.Parent; parent != null; parent = parent.Parent)
                if (parent.HasHiddenChildren)
                    return parent.IsHidden(node);
            return false;
        }

        /// <summary>
        /// Switches users and templates to the hardware management view with live view off. It then
        /// hides most roots but unhides scheduled events and cardholder control, while four of
        /// cardholder control's own children stay hidden. Roots not listed keep their current
        /// hidden state.
        /// </summary>
        public void SetupForAccessManagementOnly()
        {
            foreach (ISUser user in Root_Users)
            {
                user.SetViewOption(UserViewOptions.Live, false);
                user.DefaultLogon.View = ViewTypeEnum.HardwareManagementView;
            }

            foreach (ISUserTemplate userTemplate in Root_UserTemplates)
            {
                userTemplate.SetViewOption(UserViewOptions.Live, false);
                userTemplate.DefaultLogon.View = ViewTypeEnum.HardwareManagementView;
            }

            Root_Setup.SetRootHidden(Root_RoutingLevels, true);
            Root_Setup.SetRootHidden(Root_RoutingMasks, true);
            Root_Setup.SetRootHidden(Root_DistributionLists, true);
            Root_Setup.SetRootHidden(Root_EventFormatters, true);
            Root_Setup.SetRootHidden(Root_Images, true);
            Root_Setup.SetRootHidden(Root_Messages, true);
            Root_Setup.SetRootHidden(Root_PopupQueues, true);
            Root_Setup.SetRootHidden(Root_UserPrograms, true);
            Root_Setup.SetRootHidden(Root_Voices, true);

            Root_Setup.SetRootHidden(Root_Constructs, true);
            Root_Setup.SetRootHidden(Root_ActionGroups, true);
            Root_Setup.SetRootHidden(Root_AlarmZones, true);
            Root_Setup.SetRootHidden(Root_APBZones, true);
            Root_Setup.SetRootHidden(Root_CallStations, true);
            Root_Setup.SetRootHidden(Root_CustomScripts, true);
            Root_Setup.SetRootHidden(Root_Doors, true);
            Root_Setup.SetRootHidden(Root_GuardTours, true);
            Root_Setup.SetRootHidden(Root_InterlockGroups, true);
            Root_Setup.SetRootHidden(Root_ScheduledEvents, false);
            Root_Setup.SetRootHidden(Root_SystemSchedules, true);
            Root_Setup.SetRootHidden(Root_SystemTimePeriods, true);

            Root_Setup.SetRootHidden(Root_SystemLayout, true);

            Root_Setup.SetRootHidden(Root_CardholderControl, false);
            Root_Setup.SetRootHidden(Root_AccessGroups, true);
            Root_Setup.SetRootHidden(Root_CardholderGroups, true);
            Root_Setup.SetRootHidden(Root_TimeZones, true);
            Root_Setup.SetRootHidden(Root_Holidays, true);

            Root_Setup.SetRootHidden(Root_ScreenControl, true);
        }

        /// <summary>
        /// Rebuilds a node sent as a NodeAddedMessage and attaches it under the node whose ID is
        /// ParentID; returns null when that parent is unknown. The parent's child list stays locked
        /// for the whole rebuild. The main node is deserialized and registered first, and nested
        /// messages are handled in two passes, so a child's parent can be any node, including
        /// another child from the same message.
        /// </summary>
        public ISObject AddNode(NodeAddedMessage nodeAddedMessage)
        {
            ISObject newChild;
            ISObject parent = Project.FindNodeByID(nodeAddedMessage.ParentID);
            if (parent != null)
            {
                lock (parent.Children)
                {
                    newChild = (ISObject)ISSerialization.Deserialize(nodeAddedMessage.Stream, Project);
                    List<string> errorStrings = new List<string>();
                    Project.AddObjIDToArray(newChild, errorStrings);

                    //Create all the child objects here without deserializing them, so the IDs on the object array is updated
                    foreach (MessageBase message in nodeAddedMessage.Messages)
                        if (message.Type == NodeAddedMessage.MessageType)
                        {
                            NodeAddedMessage childNodeAddedMessage = new NodeAddedMessage(message);
                            // The type name is tried with Type.GetType first, then against every
                            // loaded assembly. A type that is missing, abstract or not an ISObject
                            // raises InvalidOperationException before anything is built from it.
                            Type childType = Type.GetType(childNodeAddedMessage.ChildType);
                            if (childType == null)
                                childType = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(childNodeAddedMessage.ChildType))
                                .FirstOrDefault(t => t != null);
                            if (childType == null || childType.IsAbstract || !typeof(ISObject).IsAssignableFrom(childType))
                                throw new InvalidOperationException("Unsupported child type: " + childNodeAddedMessage.ChildType);
                            // An empty instance, created with the public parameterless
                            // constructor, only reserves the ID slot; its content arrives in the
                            // second pass.
                            var ctor = childType.GetConstructor(Type.EmptyTypes);
                            ISObject childObj = ctor.Invoke(new object[] { }) as ISObject;
                            childObj.ID = childNodeAddedMessage.ChildID;
                            Project.AddObjIDToArray(childObj, errorStrings);
                        }

                    foreach (MessageBase message in nodeAddedMessage.Messages)
                    {
                        switch (message.Type)
                        {
                            case NodeAddedMessage.MessageType:
                                NodeAddedMessage childNodeAddedMessage = new NodeAddedMessage(message);
                                // The reserved instance is looked up by ID and filled through
                                // Update from the deserialized copy, so the object placed in the
                                // tree is the one registered in ObjectArray, not the fresh copy.
                                ISObject childParent = Project.FindNodeByID(childNodeAddedMessage.ParentID);
                                ISObject deserializedChild = (ISObject)ISSerialization.Deserialize(childNodeAddedMessage.Stream, Project);
                                ISObject child = Project.FindNodeByID(childNodeAddedMessage.ChildID);
                                child.Parent = childParent;
                                child.Update(deserializedChild);
                                childParent.Add(child);
                                break;
                            default:
                                break;
                        }
                    }

                    // The main node is attached last, and its links are restored for its whole
                    // subtree, which covers the children added above.
                    parent.Add(newChild);
                    Project.SetupNonSerializedMembers(parent, newChild);
                    
                    // DeserializationComplete is called on the main node only, after its subtree
                    // is attached.
                    newChild.DeserializationComplete();
                }
            }
            else
                newChild = null;

            return newChild;
        }
    }
}
