/*
 * A wide-layout screen whose content is placed elsewhere through ISSharedScreenObjectLink objects.
 * Its SSOBackground colour reads and writes the screen's BackgroundColor and carries a Disable
 * rule tied to InvisibleBackground being true.
 */
using CaldaVan.CommonUtil;
using CaldaVan.UIFramework;
using System;
using System.Windows.Media;

namespace CaldaVan.ISTree
{
    [Layout(LayoutType.Wide)]
    public class ISSharedScreenObject : ISScreen
    {
        [ControlType(UIControlType.Checkbox, Label = "Invisible Background:", LabelID = "SSOINVISIBLEBACKGROUND")]
        public bool InvisibleBackground { get; set; }

        [ControlType(UIControlType.Color, Label = "Background:", LabelID = "SSOBACKGROUNDCOLOR")]
        [RuleType(UIRuleType.Disable, StringValue = "InvisibleBackground", BoolValue = true)]
        [DoNotSerialize]
        public Color SSOBackground
        {
            get { return BackgroundColor; }
            set { BackgroundColor = value; }
        }

        public ISSharedScreenObject()
        {
            Name = "New Shared Screen Object";
        }

        public override bool CanAutoCreate<T>()
        {
            return typeof(T) == typeof(ISScreenObject);
        }

        public override T AutoCreate<T>()
        {
            // Only an ISScreenObject request produces anything: a new link pointing back at this
            // object and named after it, so "Lobby" yields "Lobby (link)". Any other T gets null.
            if (typeof(T) == typeof(ISScreenObject))
            {
                ISSharedScreenObjectLink link = new ISSharedScreenObjectLink();
                link.Name = Name + " (link)";
                link.SharedScreenObject = this;

                return (T)(object)link;
            }
            return null;
        }
    }
}
