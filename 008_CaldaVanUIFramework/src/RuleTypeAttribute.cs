/*
 * Defines a repeatable attribute that attaches UI rules to properties and methods, each rule being
 * a UIRuleType plus loosely typed payload fields, and static queries that read those rules back
 * through reflection. Most queries call GetRulesOfType to keep one rule kind, then either look for
 * a keyword in StringValue among Special rules or read the payload of the first matching rule,
 * falling back to a fixed default when none exists. Several payloads are member names resolved
 * against the edited object or a supplied type: OnChange and OnSelectionChange rules name methods
 * that get invoked, while others name properties or methods handed back to the caller.
 * GetComboValues builds a pick list from an enum or from the edited object, and GetSelectedIndex
 * locates the current value in it. No state is kept between calls; each query rereads the
 * attributes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Reflection;
using CaldaVan.CommonUtil;

namespace CaldaVan.UIFramework
{
    /// <summary>
    /// AllowMultiple lets one member carry several rules of the same or different kinds, which is
    /// why every query works on a list of rules.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method|AttributeTargets.Property, Inherited = true, AllowMultiple = true)]
    public class RuleTypeAttribute : Attribute
    {
        /// <summary>
        /// RuleType decides which payload fields the queries read: Special rules use StringValue as
        /// a keyword with DataValue or DataField as its argument, MinValue, MaxValue, Sort and
        /// ColumnWidth read IntValue, DataType reads DataType, and OnChange and OnSelectionChange
        /// read StringValue as a method name.
        /// </summary>
        public UIRuleType RuleType { get; set; }
        public string InvalidChars { get; set; }
        public long IntValue { get; set; }
        public bool BoolValue { get; set; }
        public string StringValue { get; set; }
        public Type DataType { get; set; }
        public string DataField { get; set; }
        public string DataValue { get; set; }
        public Type PlaceholderType { get; set; }
        public string UIControl { get; set; }
        public bool HasValue { get; set; }
        /// <summary>
        /// IsServerBased honours this flag on a rule of any kind, not just Special rules.
        /// </summary>
        public bool ServerBased { get; set; }
        public string ServerBasedProperty { get; set; }
        public bool License { get; set; }
        public string Label { get; set; }
        public string LabelID { get; set; }

        /// <summary>
        /// DataType and PlaceholderType are not assigned here and keep their null default.
        /// </summary>
        public RuleTypeAttribute(UIRuleType ruleType)
        {
            this.RuleType = ruleType;
            this.InvalidChars = null;
            this.StringValue = null;
            this.IntValue = 0;
            this.BoolValue = false;
            this.DataField = null;
            this.DataValue = null;
            this.UIControl = null;
            this.HasValue = false;
            this.ServerBased = false;
            this.ServerBasedProperty = null;
            this.License = false;
            this.Label = null;
            this.LabelID = null;
        }

        /// <summary>
        /// Collects every RuleTypeAttribute on the property, inherited ones included, in the order
        /// reflection reports them; the list is empty when there are none. Unlike GetRulesOfType,
        /// this overload has no null check, so the property must not be null.
        /// </summary>
        public static List<RuleTypeAttribute> GetRules(PropertyInfo property)
        {
            List<RuleTypeAttribute> ruleList = new List<RuleTypeAttribute>();
            var attributes = property.GetCustomAttributes(true);
            foreach (var attribute in attributes)
            {
                RuleTypeAttribute rule = attribute as RuleTypeAttribute;
                if (rule != null)
                    ruleList.Add(rule);
            }
            return ruleList;
        }

        /// <summary>
        /// Same collection as the property overload, read from a method instead.
        /// </summary>
        public static List<RuleTypeAttribute> GetRules(MethodInfo method)
        {
            List<RuleTypeAttribute> ruleList = new List<RuleTypeAttribute>();
            var attributes = method.GetCustomAttributes(true);
            foreach (var attribute in attributes)
            {
                RuleTypeAttribute rule = attribute as RuleTypeAttribute;
                if (rule != null)
                    ruleList.Add(rule);
            }
            return ruleList;
        }

        /// <summary>
        /// Keeps only rules of the given kind; a null property yields an empty list, so every
        /// helper built on this returns its default for a missing property.
        /// </summary>
        public static List<RuleTypeAttribute> GetRulesOfType(PropertyInfo property, UIRuleType ruleType)
        {
            List<RuleTypeAttribute> ruleList = new List<RuleTypeAttribute>();
            if (property != null)
            {
                var attributes = property.GetCustomAttributes(true);
                foreach (var attribute in attributes)
                {
                    RuleTypeAttribute rule = attribute as RuleTypeAttribute;
                    if (rule != null && rule.RuleType == ruleType)
                        ruleList.Add(rule);
                }
            }
            return ruleList;
        }

        public static List<RuleTypeAttribute> GetRulesOfType(MethodInfo method, UIRuleType ruleType)
        {
            List<RuleTypeAttribute> ruleList = new List<RuleTypeAttribute>();
            if (method != null)
            {
                var attributes = method.GetCustomAttributes(true);
                foreach (var attribute in attributes)
                {
                    RuleTypeAttribute rule = attribute as RuleTypeAttribute;
                    if (rule != null && rule.RuleType == ruleType)
                        ruleList.Add(rule);
                }
            }
            return ruleList;
        }

        /// <summary>
        /// Returns all MinValue rules; MinValue below uses only the first of them.
        /// </summary>
        public static List<RuleTypeAttribute> GetMinValue(PropertyInfo property)
        {
            return GetRulesOfType(property, UIRuleType.MinValue);
        }

        public static List<RuleTypeAttribute> GetMaxValue(PropertyInfo property)
        {
            return GetRulesOfType(property, UIRuleType.MaxValue);
        }

        public static List<RuleTypeAttribute> GetSpecialRules(PropertyInfo property)
        {
            return GetRulesOfType(property, UIRuleType.Special);
        }

        public static List<RuleTypeAttribute> GetSpecialRules(MethodInfo method)
        {
            return GetRulesOfType(method, UIRuleType.Special);
        }

        public static bool HasOnChangedRules(PropertyInfo property)
        {
            return GetRulesOfType(property, UIRuleType.OnChange).Count > 0;
        }

        /// <summary>
        /// Each OnChange rule names, in StringValue, a public method on the edited object's type;
        /// that method is called with the new value as its single argument, in rule order.
        /// </summary>
        public static void InvokeOnChangedRules(PropertyInfo property, object editObject, object newValue)
        {
            List<RuleTypeAttribute> rules = GetRulesOfType(property, UIRuleType.OnChange);
            foreach (RuleTypeAttribute rule in rules)
            {
                // A rule naming a method the type does not have is skipped without error.
                MethodInfo methodInfo = editObject.GetType().GetMethod(rule.StringValue);
                if (methodInfo != null)
                    methodInfo.Invoke(editObject, new object[] { newValue }); // could also be used to pass a reference to the UIControl so the function can make updates
            }
        }

        public static bool HasOnSelectionChangedRules(PropertyInfo property)
        {
            return GetRulesOfType(property, UIRuleType.OnSelectionChange).Count > 0;
        }

        /// <summary>
        /// Same lookup as InvokeOnChangedRules, but the named method receives two arguments, old
        /// value then new value, so it must take two parameters.
        /// </summary>
        public static void InvokeOnSelectionChangedRules(PropertyInfo property, object editObject, object oldValue, object newValue)
        {
            List<RuleTypeAttribute> rules = GetRulesOfType(property, UIRuleType.OnSelectionChange);
            foreach (RuleTypeAttribute rule in rules)
            {
                MethodInfo methodInfo = editObject.GetType().GetMethod(rule.StringValue);
                if (methodInfo != null)
                    methodInfo.Invoke(editObject, new object[] { oldValue, newValue });
            }
        }

        /// <summary>
        /// A Special rule whose StringValue is "Alignment" supplies the alignment text in
        /// DataValue; the first such rule wins, and without one the result is "Right".
        /// </summary>
        public static string Alignment(PropertyInfo property)
        {
            List<RuleTypeAttribute> rules = GetRulesOfType(property, UIRuleType.Special);
            foreach (RuleTypeAttribute rule in rules)
            {
                if (rule.StringValue == "Alignment")
                    return rule.DataValue;
            }
            return "Right";
        }

        /// <summary>
        /// Reads IntValue from the first MaxValue rule; with no rule it returns long.MaxValue,
        /// leaving the range open above. MinValue mirrors this with long.MinValue.
        /// </summary>
        public static long MaxValue(PropertyInfo property)
        {
            List<RuleTypeAttribute> rules = GetRulesOfType(property, UIRuleType.MaxValue);
            if (rules.Count > 0)
                return rules[0].IntValue;
            return long.MaxValue;
        }

        public static long MinValue(PropertyInfo property)
        {
            List<RuleTypeAttribute> rules = GetRulesOfType(property, UIRuleType.MinValue);
            if (rules.Count > 0)
                return rules[0].IntValue;
            return long.MinValue;
        }

        /// <summary>
        /// Keyword flag: true when any Special rule has StringValue "DropDown". CanAdd, CanDelete,
        /// IsDisplayOnly, SetAllAllowed, Sorted, DisableAdd, DisableDelete, IncludeSeconds,
        /// SkipRefreshOnChange and Masked follow the same pattern, each with its own keyword.
        /// </summary>
        public static bool IsDropDownStyle(PropertyInfo property)
        {
            List<RuleTypeAttribute> ruleList = GetRulesOfType(property, UIRuleType.Special);
            foreach (RuleTypeAttribute rule in ruleList)
            {
                if (rule.StringValue == "DropDown")
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Produces the pick list for a combo control and returns the combo kind; the list is null
        /// only for a non-enum property whose edited object has no GetComboValues method.
        /// </summary>
        public static UIRuleType GetComboValues(UIStringTable stringTable, PropertyInfo property, object editObject, out List<ComboItem> values)
        {
            // Stays ComboValue unless the edited object supplies its own list and kind.
            UIRuleType comboType = UIRuleType.ComboValue;

            values = null;

            List<ComboItem> enumDisplayItems = null;

            // If this is an Enum, create a ComboTypeChildren list from the Enum so that this can be easily overridden
            if (property.PropertyType.IsEnum)
            {
                // Get the list of Enums available for this control, store them in the ComboItems list with their index as value
                Array enumValues = Enum.GetValues(property.PropertyType);
                // Each enum member becomes an item built from the member's name and the boxed
                // member itself, so the list follows Enum.GetValues order.
                enumDisplayItems = new List<ComboItem>();
                foreach (var item in enumValues)
                    enumDisplayItems.Add(new ComboItem(item.ToString(), item));
            }

            // Check for GetComboValues class for list of picklist items
            MethodInfo GetComboValuesMethod = editObject.GetType().GetMethod("GetComboValues", new Type[] { typeof(PropertyInfo), typeof(UIStringTable), typeof(List<ComboItem>).MakeByRefType() });
            // The lookup needs an exact public signature: GetComboValues(PropertyInfo,
            // UIStringTable, out or ref List<ComboItem>), whose result is cast to UIRuleType.
            if (GetComboValuesMethod != null)
            {
                // GetComboValuesMethod will return a list of ComboTypeChildren Children
                values = new List<ComboItem>();
                // Reflection writes the out argument back into this array, so the list is read
                // from args[2] after Invoke.
                var args = new object[] { property, stringTable, null };
                UIRuleType _combotype = (UIRuleType)GetComboValuesMethod.Invoke(editObject, args);
                values = (List<ComboItem>)args[2];

                // When the object returns an empty list for an enum property, the enum items are
                // used instead and the kind is forced back to ComboValue.
                if (values.Count == 0 && enumDisplayItems != null)
                {
                    // Intercept the combo class so as not to break current functionality. Remove this intercept when all applications are updated to use Enum DisplayValues in class combo
                    values = enumDisplayItems;
                    _combotype = UIRuleType.ComboValue;
                }
                comboType = _combotype;
            }
            // With no GetComboValues method, the enum items are the result, or null for a non-enum
            // property.
            if (values == null)
                values = enumDisplayItems;

            return comboType;
        }

        /// <summary>
        /// Matching rule: two nulls always match; for ComboTypeChildren an item's value must be the
        /// same reference as the value, for every other kind Equals decides. The loop stops at the
        /// first match.
        /// </summary>
        public static int GetSelectedIndex(UIRuleType comboType, List<ComboItem> items, object value)
        {
            // Using Enum for the value?
            ComboItem first = items.Find(item => item.Value != null);
            // If the value is an enum but the first non-null item value is not, the value becomes
            // its integer, so an enum member whose underlying value is 2 can match an item holding
            // the int 2.
            if (value != null)
                if (value.GetType().IsEnum && first != null && !first.Value.GetType().IsEnum)
                    value = Convert.ToInt32((Enum)value);
            // Default selected item to the first item
            int selectedIndex = -1;
            // Iterate through the list
            for (int i = 0; (selectedIndex == -1) && (i < items.Count); i++)
            {
                // Does the value match a ComboItem value? Only ComboTypeChildren matches by reference.
                if ((items[i].Value == null && value == null) || (comboType != UIRuleType.ComboTypeChildren && items[i].Value != null && value != null && items[i].Value.Equals(value) || comboType == UIRuleType.ComboTypeChildren && items[i].Value == value))
                    selectedIndex = i;
            }
            // Default selection to the first value
            if (selectedIndex == -1 && items.Count > 0)
                selectedIndex = 0;
            // Index of the first match; 0 when nothing matches but items exist; -1 for an empty
            // list. E.g. item values {1, 2, 3} with value 2 give 1, and with value 5 give 0.
            return selectedIndex;
        }

        /// <summary>
        /// Scans rules of every kind through GetRules, so unlike the Special helpers this needs a
        /// non-null property.
        /// </summary>
        public static bool IsComboTypeChildren(PropertyInfo property)
        {
            List<RuleTypeAttribute> ruleList = GetRules(property);
            foreach (RuleTypeAttribute rule in ruleList)
            {
                if (rule.RuleType == UIRuleType.ComboTypeChildren)
                    return true;
            }
            return false;
        }

        public static bool IsComboValue(PropertyInfo property)
        {
            List<RuleTypeAttribute> ruleList = GetRules(property);
            foreach (RuleTypeAttribute rule in ruleList)
            {
                if (rule.RuleType == UIRuleType.ComboValue)
                    return true;
            }
            return false;
        }

        public static bool CanAdd(PropertyInfo property)
        {
            List<RuleTypeAttribute> ruleList = GetRulesOfType(property, UIRuleType.Special);
            foreach (RuleTypeAttribute rule in ruleList)
            {
                if (rule.StringValue == "CanAdd")
                    return true;
            }
            return false;
        }

        /// <summary>
        /// A Special "CanAddCustom" rule names, in DataValue, a public method on the edited
        /// object's type; null when there is no such rule or no such method.
        /// </summary>
        public static MethodInfo CanAddCustom(PropertyInfo property, object editObject)
        {
            List<RuleTypeAttribute> ruleList = GetRulesOfType(property, UIRuleType.Special);
            foreach (RuleTypeAttribute rule in ruleList)
            {
                if (rule.StringValue == "CanAddCustom")
                    return editObject.GetType().GetMethod(rule.DataValue);
            }
            return null;
        }

        /// <summary>
        /// Like CanAddCustom, but the name in DataValue is resolved as a property of the edited
        /// object's type.
        /// </summary>
        public static PropertyInfo CanAddErrorCheck(PropertyInfo property, object editObject)
        {
            List<RuleTypeAttribute> ruleList = GetSpecialRules(property);

            foreach (RuleTypeAttribute rule in ruleList)
            {
                if (rule.StringValue == "CanAddErrorCheck")
                    return editObject.GetType().GetProperty(rule.DataValue);
            }
            return null;
        }

        public static bool CanDelete(PropertyInfo property)
        {
            List<RuleTypeAttribute> ruleList = GetRulesOfType(property, UIRuleType.Special);
            foreach (RuleTypeAttribute rule in ruleList)
            {
                if (rule.StringValue == "CanDelete")
                    return true;
            }
            return false;
        }

        public static bool IsDisplayOnly(PropertyInfo property)
        {
            List<RuleTypeAttribute> ruleList = GetRulesOfType(property, UIRuleType.Special);
            foreach (RuleTypeAttribute rule in ruleList)
            {
                if (rule.StringValue == "DisplayOnly")
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the Type from the first DataType rule; null means no rule set one.
        /// </summary>
        public static Type GetDataType(PropertyInfo property)
        {
            // Default the display type to the type stored in the collection
            List<RuleTypeAttribute> ruleList = GetRulesOfType(property, UIRuleType.DataType);
            if (ruleList.Count > 0)
                return ruleList[0].DataType;
            return null;
        }

        public static bool SetAllAllowed(PropertyInfo property)
        {
            List<RuleTypeAttribute> ruleList = GetRulesOfType(property, UIRuleType.Special);
            foreach (RuleTypeAttribute rule in ruleList)
            {
                if (rule.StringValue == "SetAllAllowed")
                    return true;
            }
            return false;
        }

        public static bool Sorted(PropertyInfo property)
        {
            List<RuleTypeAttribute> ruleList = GetRulesOfType(property, UIRuleType.Special);
            foreach (RuleTypeAttribute rule in ruleList)
            {
                if (rule.StringValue == "Sorted")
                    return true;
            }
            return false;
        }

        public static bool IsServerBased(PropertyInfo property)
        {
            // ServerBased may be set on a rule of any type.
            List<RuleTypeAttribute> ruleList = GetRules(property);
            foreach (RuleTypeAttribute rule in ruleList)
            {
                if (rule.ServerBased)
                    return true;
            }
            return false;
        }

        public static bool DisableAdd(PropertyInfo property)
        {
            List<RuleTypeAttribute> ruleList = GetRulesOfType(property, UIRuleType.Special);
            foreach (RuleTypeAttribute rule in ruleList)
            {
                if (rule.StringValue == "DisableAdd")
                    return true;
            }
            return false;            
        }

        public static bool DisableDelete(PropertyInfo property)
        {
            List<RuleTypeAttribute> ruleList = GetRulesOfType(property, UIRuleType.Special);
            foreach (RuleTypeAttribute rule in ruleList)
            {
                if (rule.StringValue == "DisableDelete")
                    return true;
            }
            return false;            
        }

        /// <summary>
        /// Only the first Special rule is examined: if its keyword is "FilterPattern" its DataField
        /// is returned, otherwise the all-files filter in the description|pattern form used by file
        /// dialogs, even if a later rule is "FilterPattern".
        /// </summary>
        public static string GetFilterPattern(PropertyInfo property)
        {
            List<RuleTypeAttribute> ruleList = GetSpecialRules(property);
            if (ruleList.Count > 0 && ruleList[0].StringValue == "FilterPattern")
                return ruleList[0].DataField;
            return "All Files (*.*)|*.*";                
        }

        /// <summary>
        /// A Special "Color" rule on the method names, in DataField, a public method that is looked
        /// up on baseType rather than on the method's own type.
        /// </summary>
        public static MethodInfo GetColorMethod (Type baseType, MethodInfo method)
        {
            List<RuleTypeAttribute> ruleList = GetSpecialRules(method);
            foreach (RuleTypeAttribute rule in ruleList)
            {
                if (rule.StringValue == "Color")
                    return baseType.GetMethod(rule.DataField);
            }
            return null;
        }

        /// <summary>
        /// The first Special rule's StringValue holds a full type name; the text before its last
        /// dot is taken as the assembly name, e.g. "A.B.Control" gives "A.B". A name without a dot
        /// makes Substring throw. Null is returned when there is no Special rule or the assembly
        /// cannot be resolved.
        /// </summary>
        public static Type GetCustomControlType(PropertyInfo property)
        {
            List<RuleTypeAttribute> ruleList = GetSpecialRules(property);
            if (ruleList.Count > 0)
            {
                // The control type is passed in with the namespace, so take out just the type
                string typeName = ruleList[0].StringValue;
                // Get the assembly and only the namespace
                string assembly = typeName.Substring(0, typeName.LastIndexOf('.'));
                // Resolve the assembly and get the older version of CaldaVan.Office controls.
                Assembly typeFrom = ProductInfo.Current.ResolveProductAssembly(new AssemblyName(assembly),ResolveProductAssemblyOptions.Default);
                if (typeFrom != null)
                {
                    // Looks the full name up first, then retries with "CaldaVan." put in front;
                    // the result is still null if neither name exists in the assembly.
                    Type controlType = typeFrom.GetType(typeName);
                    // Handle case of control being in the CaldaVan.Office.UIFramework namespace.
                    if (controlType == null)
                        controlType = typeFrom.GetType("CaldaVan." + typeName);
                    // Return the type
                    return controlType;
                }
            }
            return null;
        }

        public static string GetCheckedPropertyName(PropertyInfo property)
        {
            List<RuleTypeAttribute> ruleList = GetRulesOfType(property, UIRuleType.Special);
            foreach (RuleTypeAttribute rule in ruleList)
            {
                if (rule.StringValue == "CheckedProperty")
                    return rule.DataValue;
            }
            return null;
        }

        /// <summary>
        /// Resolves the name from a Special "CheckedProperty" rule's DataValue as a public property
        /// of the given type; null when no name is set or the type has no such property.
        /// GetVisibleProperty does the same with "VisibleProperty".
        /// </summary>
        public static PropertyInfo GetCheckedProperty(PropertyInfo property, Type type)
        {
            string propertyName = GetCheckedPropertyName(property);
            if (string.IsNullOrEmpty(propertyName))
                return null;
            else
                return type.GetProperty(propertyName);
        }

        public static string GetVisiblePropertyName(PropertyInfo property)
        {
            List<RuleTypeAttribute> ruleList = GetRulesOfType(property, UIRuleType.Special);
            foreach (RuleTypeAttribute rule in ruleList)
            {
                if (rule.StringValue == "VisibleProperty")
                    return rule.DataValue;
            }
            return null;
        }

        public static PropertyInfo GetVisibleProperty(PropertyInfo property, Type type)
        {
            string propertyName = GetVisiblePropertyName(property);
            if (string.IsNullOrEmpty(propertyName))
                return null;
            else
                return type.GetProperty(propertyName);
        }

        /// <summary>
        /// Places each property that has a Sort rule at the array index given by that rule's
        /// IntValue; properties without one are left out, so their slots stay null. An IntValue
        /// outside 0 to count-1 throws, and two properties with the same index leave the later one
        /// in the slot.
        /// </summary>
        public static PropertyInfo[] GetSortedProperties(Type dataType)
        {
            PropertyInfo[] properties = dataType.GetProperties();
            PropertyInfo[] sorted = new PropertyInfo[properties.Length];
            foreach (PropertyInfo property in properties)
            {
                List<RuleTypeAttribute> ruleList = GetRulesOfType(property, UIRuleType.Sort);
                if (ruleList.Count > 0)
                    sorted[ruleList[0].IntValue] = property;
            }
            return sorted;
        }

        public static bool IncludeSeconds(PropertyInfo property)
        {
            List<RuleTypeAttribute> ruleList = GetSpecialRules(property);
            foreach (RuleTypeAttribute rule in ruleList)
            {
                if (rule.StringValue == "IncludeSeconds")
                    return true;
            }
            return false;
        }

        public static bool HasColumnWidthOverride(PropertyInfo property)
        {
            return GetRulesOfType(property, UIRuleType.ColumnWidth).Count > 0;
        }

        /// <summary>
        /// Uses the first ColumnWidth rule's IntValue, cast to int, and otherwise the caller's
        /// default width.
        /// </summary>
        public static int ColumnWidth(PropertyInfo property, int defaultWidth)
        {
            List<RuleTypeAttribute> ruleList = GetRulesOfType(property, UIRuleType.ColumnWidth);
            if (ruleList.Count > 0)
                return (int)ruleList[0].IntValue;
            return defaultWidth;
        }

        public static bool SkipRefreshOnChange(PropertyInfo property)
        {
            List<RuleTypeAttribute> ruleList = GetSpecialRules(property);
            foreach (RuleTypeAttribute rule in ruleList)
            {
                if (rule.StringValue == "SkipRefreshOnChange")
                    return true;
            }
            return false;
        }

        /// <summary>
        /// A Disabled rule counts only when both StringValue and UIControl are null or empty; rules
        /// carrying either are ignored here, so the result is true when at least one bare Disabled
        /// rule exists.
        /// </summary>
        public static bool ColumnDisabled(PropertyInfo property)
        {
            // Check if the column is disabled
            List<RuleTypeAttribute> ruleList = GetRulesOfType(property, UIRuleType.Disabled);
            bool disabled = false;
            foreach (var rule in ruleList)
                disabled |= string.IsNullOrEmpty(rule.StringValue) && string.IsNullOrEmpty(rule.UIControl);
            return disabled;
        }

        /// <summary>
        /// Instance wrapper that ignores this rule's own fields and gives the same answer as
        /// ColumnDisabled.
        /// </summary>
        public bool CellDisabled(PropertyInfo property)
        {
            // Check if the column is disabled
            return ColumnDisabled(property);
        }

        /// <summary>
        /// True when the property carries at least one InitialControl rule, regardless of its
        /// payload.
        /// </summary>
        public static bool IsInitialControl(PropertyInfo property)
        {
            List<RuleTypeAttribute> ruleList = GetRulesOfType(property, UIRuleType.InitialControl);
            return ruleList.Count > 0;
        }

        public static bool Masked(PropertyInfo property)
        {
            List<RuleTypeAttribute> ruleList = GetRulesOfType(property, UIRuleType.Special);
            foreach (RuleTypeAttribute rule in ruleList)
            {
                if (rule.StringValue == "Masked")
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the DataField of the first Special "ValidateDrop" rule, or an empty string
        /// rather than null when there is none. TreeSource works the same way with "TreeSource".
        /// </summary>
        public static string ValidateDrop(PropertyInfo property)
        {
            List<RuleTypeAttribute> ruleList = GetRulesOfType(property, UIRuleType.Special);
            foreach (RuleTypeAttribute rule in ruleList)
            {
                if (rule.StringValue == "ValidateDrop")
                    return rule.DataField;
            }
            return string.Empty;
        }

        public static string TreeSource(PropertyInfo property)
        {
            List<RuleTypeAttribute> ruleList = GetRulesOfType(property, UIRuleType.Special);
            foreach (RuleTypeAttribute rule in ruleList)
            {
                if (rule.StringValue == "TreeSource")
                    return rule.DataField;
            }
            return string.Empty;
        }

        /// <summary>
        /// Shows only the rule kind, so two rules of the same kind print the same text.
        /// </summary>
        public override string ToString()
        {
            return RuleType.ToString();
        }
    }
}
