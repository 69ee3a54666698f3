/*
 * Represents a tree node that stands in for a category of project objects, described by a
 * PlaceholderType and the DataType of the objects it collects. Both values drive the tree's
 * answers about adding, deleting and dropping, the names given to new children, and the icon
 * chosen for the node. DataType is set by the constructors, by Update, or by parsing the string
 * form in DataTypeString. Icon keys are resolved in a fixed order: RTU overrides, then fixed
 * project roots, then public static string properties found on DataType through reflection, then
 * the folder defaults.
 */
using System;
using System.Reflection;

using CaldaVan.CommonUtil;
using CaldaVan.UIFramework;

namespace CaldaVan.ISTree
{
    [Layout(LayoutType.Tree)]
    public class ISPlaceholder : ISObject
    {
        /// <summary>
        /// The parameterless constructor sets this to None; None, StaticRoot and RootWithFolders
        /// make CreateChild return null.
        /// </summary>
        public PlaceholderType PlaceholderType { get; set; }

        /// <summary>
        /// DataType is compared by exact equality in CanAddMultiple, CanDrop and IsValidAction, so
        /// a subclass of DataType does not match there.
        /// </summary>
        public System.Type DataType { get; private set; }
        /// <summary>
        /// Gives the serializable string form of DataType; the getter returns an empty string while
        /// DataType is null.
        /// </summary>
        public string DataTypeString
        {
            get { return (DataType != null ? DataType.AssemblyQualifiedName : ""); }
            set
            {
                // DataType is cleared first, so an empty or unresolvable string leaves it null
                // instead of keeping the previous type.
                DataType = null;
                if (!String.IsNullOrEmpty(value))
                {
                    // Type.GetType can throw on a malformed name, and that exception is discarded;
                    // both a throw and a null result fall through to the ISSerialization lookup
                    // below.
                    try { DataType = System.Type.GetType(value); }
                    catch (Exception) { }
                    if (DataType == null)
                        DataType = ISSerialization.GetTypeFromAssemblyQualifiedName(value);
                }
            }
        }

        /// <summary>
        /// Returns whether a child can be added to this object.
        /// </summary>
        public override bool CanAdd
        {
            get
            {
                // Under the time zones root, adding is allowed only while global time zones are
                // enabled.
                if (Parent == Project.Root_TimeZones && !Project.Root_Setup.GlobalTimeZones)
                    return false;
                // With global time zones on, the placeholder that an access panel RTU holds as its
                // own RTUTimeZones takes no children.
                if ( Project.Root_Setup.GlobalTimeZones && Parent is ISAccessPanelRTU && ((ISAccessPanelRTU)Parent).RTUTimeZones == this )
                    return false;
                // If the existing first child forbids siblings, nothing more can be added.
                if (Children.Count > 0 && !Children[0].CanAddSiblings)
                    return false;
                // None never allows adding, and any other type except StaticRoot always does. A
                // StaticRoot allows it only when it is the images, sounds, documentation or
                // reports root, or lies below one of them. For example, with a StaticRoot under
                // the reports root the long conjunction is true and its negation false, so
                // HasParent(Root_ProjectReports) is what admits it.
                return (PlaceholderType != ISTree.PlaceholderType.None &&
                    (!(PlaceholderType == ISTree.PlaceholderType.StaticRoot && this != Project.Root_ProjectImages
                    && this != Project.Root_ProjectSounds && this != Project.Root_ProjectDocumentation && this != Project.Root_ProjectReports
                    && !HasParent(Project.Root_ProjectImages) && !HasParent(Project.Root_ProjectSounds)
                    && !HasParent(Project.Root_ProjectDocumentation)) || HasParent(Project.Root_ProjectReports)));
            }
        }

        /// <summary>
        /// Returns whether multiple objects of the given type can be added.
        /// </summary>
        public override bool CanAddMultiple
        {
            get
            {
                // Multiple adds are limited to these four exact DataTypes, and CanAdd must also
                // hold.
                return CanAdd && (DataType == typeof(ISIOPoint) || DataType == typeof(ISCounter) || DataType == typeof(ISTimer) || DataType == typeof(ISAutomationObject));
            }
        }

        /// <summary>
        /// Returns whether this object can be deleted.
        /// </summary>
        public override bool CanDelete
        {
            get
            {
                // None, Group and Folder placeholders can always be deleted, whatever their
                // parent.
                if (PlaceholderType == ISTree.PlaceholderType.None
                    || PlaceholderType == ISTree.PlaceholderType.Group || PlaceholderType == ISTree.PlaceholderType.Folder)
                    return true;
                // A time zone placeholder can be deleted only while no RTU in the system layout
                // has the type returned by DataType's static RTUType property. If DataType has no
                // such property, control falls through to false.
                if (Parent == Project.Root_TimeZones)
                {
                    PropertyInfo prop = DataType.GetProperty("RTUType");
                    if (prop != null)
                    {
                        Type rtuType = prop.GetValue(null) as Type;
                        // Walks the tree as sites, then areas, then RTUs, and compares exact
                        // runtime types; the first match blocks the delete.
                        foreach (ISSite site in Project.Root_SystemLayout)
                            foreach (ISArea area in site)
                                foreach (ISRTU rtu in area)
                                    if (rtu.GetType() == rtuType)
                                        return false;
                        return true;
                    }
                }
                // All other placeholders, such as roots, cannot be deleted.
                return false;
            }
        }


        /// <summary>
        /// These are the fallback folder icons; the selected key is the same as the expanded key.
        /// </summary>
        public static string DefaultImageKey { get { return "Folder"; } }
        public static string DefaultExpandedImageKey { get { return "Folder Expanded"; } }
        public static string DefaultSelectedImageKey { get { return DefaultExpandedImageKey; } }
        public override string ImageKey
        {
            get
            {
                // A placeholder directly under an RTU borrows the icon of its first child.
                if (Parent != null && Parent is ISRTU && Children.Count > 0)
                    return Children[0].ImageKey;
                // The owning RTU can override the icon for this placeholder; a null key means it
                // has no override.
                ISRTU rtu = RTUParent;
                if (rtu != null)
                {
                    string rtuImageKey = rtu.PlaceholderImageKey(this);
                    if (rtuImageKey != null)
                        return rtuImageKey;
                }
                // Fixed icons for the project roots are matched by reference, and the first match
                // wins.
                if (this == Project.Root_Doors) return "ISDoor";
                if (this == Project.Root_ScreenLists) return "ISScreenListControl";
                if (this == Project.Root_UserSetup) return "ISUser";
                if (this == Project.Root_ComputerSetup) return "ISComputer";
                if (this == Project.Root_CallStations) return "ISCallStation";
                if (this == Project.Root_CardholderControl) return "ISAccessPanelRTU";
                if (this == Project.Root_ScreenLists) return "ISScreenList";
                if (this == Project.Root_TimeZones) return "ISTimePeriod";
                if (this == Project.Root_Holidays) return "ISSystemSchedule";
                if (this == Project.Root_ScreenControl) return "ISScreen";

                // Reads public static string properties on DataType, the same keys that classes
                // such as ISPopupQueue declare. The expanded key is tried only while the node is
                // expanded, and the plain key is the fallback.
                if (DataType != null && DataType != typeof(ISPlaceholder))
                {
                    PropertyInfo prop;
                    if (Expanded)
                    {
                        prop = DataType.GetProperty("PlaceholderExpandedImageKey", BindingFlags.Static | BindingFlags.Public);
                        if (prop != null && prop.CanRead && prop.PropertyType == typeof(string))
                            return (string)prop.GetValue(null, null);
                    }
                    prop = DataType.GetProperty("PlaceholderImageKey", BindingFlags.Static | BindingFlags.Public);
                    if (prop != null && prop.CanRead && prop.PropertyType == typeof(string))
                        return (string)prop.GetValue(null, null);

                    // When DataType declares no static key, root and group placeholders use the
                    // type's simple name, so an ISCounter root gets "ISCounter". Folders and other
                    // types fall back to the folder icons.
                    switch (PlaceholderType)
                    {
                        case ISTree.PlaceholderType.StaticRoot:
                        case ISTree.PlaceholderType.Root:
                        case ISTree.PlaceholderType.RootWithGroups:
                        case ISTree.PlaceholderType.Group:
                            return DataType.Name;
                    }
                }
                if (Expanded)
                    return DefaultExpandedImageKey;
                return DefaultImageKey;
            }
        }
        /// <summary>
        /// Uses DataType's PlaceholderSelectedImageKey when it exists; otherwise the selected icon
        /// equals ImageKey.
        /// </summary>
        public override string SelectedImageKey
        {
            get
            {
                if (DataType != null && DataType != typeof(ISPlaceholder))
                {
                    PropertyInfo prop = DataType.GetProperty("PlaceholderSelectedImageKey", BindingFlags.Static | BindingFlags.Public);
                    if (prop != null && prop.CanRead && prop.PropertyType == typeof(string))
                        return (string)prop.GetValue(null, null);
                }
                return ImageKey;
            }
        }
        /// <summary>
        /// Follows the ImageKey chain without the RTU, root and expanded checks. Root and group
        /// types defer to ImageKey, and everything else gets the collapsed folder icon.
        /// </summary>
        public override string PropertyPageImageKey
        {
            get
            {
                if (DataType != null && DataType != typeof(ISPlaceholder))
                {
                    PropertyInfo prop;
                    prop = DataType.GetProperty("PlaceholderPropertyPageImageKey", BindingFlags.Static | BindingFlags.Public);
                    if (prop != null && prop.CanRead && prop.PropertyType == typeof(string))
                        return (string)prop.GetValue(null, null);
                    prop = DataType.GetProperty("PlaceholderImageKey", BindingFlags.Static | BindingFlags.Public);
                    if (prop != null && prop.CanRead && prop.PropertyType == typeof(string))
                        return (string)prop.GetValue(null, null);

                    switch (PlaceholderType)
                    {
                        case ISTree.PlaceholderType.StaticRoot:
                        case ISTree.PlaceholderType.Root:
                        case ISTree.PlaceholderType.RootWithGroups:
                        case ISTree.PlaceholderType.Group:
                            return ImageKey;
                    }
                }
                return DefaultImageKey;
            }
        }


        /// <summary>
        /// A placeholder built this way has no DataType and type None, so CanAdd and CanDrop both
        /// return false.
        /// </summary>
        public ISPlaceholder()
        {
            PlaceholderType = ISTree.PlaceholderType.None;
            DataType = null;
        }
        public ISPlaceholder(PlaceholderType type, Type dataType)
        {
            PlaceholderType = type;
            DataType = dataType;
        }
        public ISPlaceholder(string name, PlaceholderType type, Type dataType)
        {
            Name = name;
            PlaceholderType = type;
            DataType = dataType;
        }

        /// <summary>
        /// updateWith must be an ISPlaceholder, or the casts throw InvalidCastException; the
        /// placeholder fields are copied after the base update.
        /// </summary>
        public override void Update(ISObject updateWith)
        {
            base.Update(updateWith);
            PlaceholderType = ((ISPlaceholder)updateWith).PlaceholderType;
            DataType = ((ISPlaceholder)updateWith).DataType;
        }

        public override ISObject CreateChild()
        {
            switch (PlaceholderType)
            {
                case ISTree.PlaceholderType.None:
                case ISTree.PlaceholderType.StaticRoot:
                case ISTree.PlaceholderType.RootWithFolders:
                    return null;

                // A new group placeholder carries the same DataType and is named "New <Name>
                // Group"; interlock groups get a fixed name instead.
                case ISTree.PlaceholderType.RootWithGroups:
                    ISPlaceholder grp = new ISPlaceholder("New " + Name + " Group", ISTree.PlaceholderType.Group, DataType);
                    if (grp.DataType == typeof(ISInterlockGroup))
                        grp.Name = "New Interlock Group Group";
                    return grp;
                default:
                    // DataType must have a public parameterless constructor. The name is based on
                    // this node's Name for a Root and on the parent's Name otherwise. For example,
                    // a Root named "Counters" gives "New Counters", and the single trailing "s" is
                    // then trimmed to give "New Counter".
                    ConstructorInfo constructor = DataType.GetConstructor(Type.EmptyTypes);
                    ISObject child = (ISObject)constructor.Invoke(new object[0]);
                    string nameBase = (PlaceholderType == ISTree.PlaceholderType.Root ? Name : Parent.Name);
                    child.Name = "New " + nameBase;
                    if (child.Name.EndsWith("s"))
                        child.Name = child.Name.Substring(0, child.Name.Length - 1);
                    // Fixed names for specific types replace the derived name; time zones get one
                    // too, except system time periods.
                    if (child is ISDoorConstructGroup)
                        child.Name = "New Door Group";
                    if (child is ISPriority)
                        child.Name = "New Priority";
                    if (child is ISInterlockGroup)
                        child.Name = "New Interlock Group";
                    if (child is ISSite)
                        child.Name = "New Site";
                    if (child.IsTimeZone && !(child is ISSystemTimePeriod))
                        child.Name = "New Time Zone";
                    return child;
            }
        }

        /// <summary>
        /// The target's generic CanAutoCreate is looked up by name and closed over DataType. If the
        /// target can auto-create this type, the drop is accepted before any type-specific rule is
        /// checked.
        /// </summary>
        public override bool CanDrop(ISObject dropTarget)
        {
            if (DataType == null)
                return false;
            MethodInfo canCreate = dropTarget.GetType().GetMethod("CanAutoCreate");
            MethodInfo generic = canCreate.MakeGenericMethod(DataType);
            bool canDrop = (bool)generic.Invoke(dropTarget, null);
            if (canDrop)
                return true;
            switch (PlaceholderType)
            {
                case ISTree.PlaceholderType.None:
                    return false;

                case ISTree.PlaceholderType.StaticRoot:
                    // A static root accepts a drop only onto a camera; the is-check already covers
                    // subclasses.
                    return (dropTarget is ISGenProtoCamera || dropTarget.GetType().IsSubclassOf(typeof(ISGenProtoCamera)));

                case ISTree.PlaceholderType.RootWithGroups:
                case ISTree.PlaceholderType.RootWithFolders:
                    // Roots with groups or folders accept only group placeholders that collect the
                    // same DataType.
                    return (dropTarget is ISPlaceholder && ((ISPlaceholder)dropTarget).PlaceholderType == ISTree.PlaceholderType.Group
                        && ((ISPlaceholder)dropTarget).DataType == DataType);
                case ISTree.PlaceholderType.Folder:
                    // DataType is compared with the runtime type of the drop target.
                    return (DataType.Equals(dropTarget.GetType()) || (dropTarget is ISPlaceholder
                        && ((ISPlaceholder)dropTarget).PlaceholderType == ISTree.PlaceholderType.Group && ((ISPlaceholder)dropTarget).DataType == DataType));
                default:
                    // For every other type, the target's runtime type must equal DataType exactly.
                    return (DataType == dropTarget.GetType());
            }
        }

        /// <summary>
        /// Returns whether the given ActionType is valid for this object.
        /// </summary>
        public override bool IsValidAction(ActionType actionType)
        {
            // Call station actions apply only to group placeholders that collect ISCallStation.
            switch (actionType)
            {
                case ActionType.SelectCallStation:
                case ActionType.DeselectCallStation:
                case ActionType.DisableCallStation:
                case ActionType.EnableCallStation:
                case ActionType.AckCallIn:
                case ActionType.ProcessCallIn:
                    return (PlaceholderType == ISTree.PlaceholderType.Group && DataType == typeof(ISCallStation));

                default:
                    return false;
            }
        }
    }
}
