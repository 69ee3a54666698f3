/*
 * Represents an image node in the project tree. Path builds a file path from this node's name and
 * its ancestors' names, up to one of the two image roots, then adds the install or project Images
 * folder in front; assigning Path does nothing. AutoCreate turns the image into a frameless screen
 * object that displays it.
 */
using System.IO;
using CaldaVan.UIFramework;
using CaldaVan.CommonUtil;

namespace CaldaVan.ISTree
{
    [LayoutAttribute(LayoutType.OneSection, false)]
    public class ISImage : ISObject
    {
        [ControlTypeAttribute(UIControlType.File, Label = "Image Path:", LabelID = "IMAGEPATH"),
        RuleTypeAttribute(UIRuleType.HiddenIf),
        DoNotSerializeAttribute]
        public string Path
        {
            get
            {
                // create the path from the hierarchy
                string iPath = Name;
                ISObject runner = Parent;
                // Walks upward, putting each ancestor's name in front. For example, image "Logo"
                // under folder "Icons" under the project images root gives "Icons\Logo" before the
                // root folder is added. With no Project the loop never runs and Path is just Name.
                while (runner != null && Project != null && runner != Project.Root_ApplicationImages && runner != Project.Root_ProjectImages)
                {
                    iPath = System.IO.Path.Combine(runner.Name, iPath);
                    runner = runner.Parent;
                }
                // add the root path
                if (Project != null)
                {
                    // If the walk ended without reaching either root, no prefix is added and the
                    // path stays relative.
                    if (runner == Project.Root_ApplicationImages)
                        iPath = System.IO.Path.Combine(ProductInfo.Current.InstallPath, "Images", iPath);
                    else if (runner == Project.Root_ProjectImages)
                        iPath = System.IO.Path.Combine(ProductInfo.Current.AllProjectsFolder, Project.Name, "Images", iPath);
                }
                return iPath;
            }
            set
            {
                // this is just a convenient way to put the path into the project
                //  it is not actually a legit prop, so ignore sets
            }
        }

        public ISImage()
        {
        }

        public override bool CanAutoCreate<T>()
        {
            return typeof(T) == typeof(ISScreenObject);
        }

        public override bool CanDelete
        {
            // The parent must be an ISPlaceholder for this cast to succeed. Images whose parent is
            // a static-root placeholder cannot be deleted.
            get { return ((ISPlaceholder)Parent).PlaceholderType != PlaceholderType.StaticRoot; }
        }

        /// <summary>
        /// Only ISScreenObject is supported, matching CanAutoCreate. It builds a 75×25 object at
        /// the origin with no frame and no click logging, and its first state shows this image with
        /// no fill. Any other T returns default, which is null for a class type.
        /// </summary>
        public override T AutoCreate<T>()
        {
            if (typeof(T) == typeof(ISScreenObject))
            {
                ISScreenObject so = new ISScreenObject();
                so.Name = Name;
                so.Style = ScreenObjectStyle.NoFrame;
                so.LogOnClick = false;
                so.SetRectRegion(0, 0, 75, 25);
                ObjectState state = so.States[0];
                state.Image = this;
                state.FillStyle = FillStyles.NoFill;
                return so as T;
            }
            return default(T);
        }
    }
}
