using System;
using System.Collections.Generic;

using CaldaVan.ISTree;

namespace CaldaVan.ISTreeExample
{
    /// <summary>
    /// Builds a small project tree (a site with two areas, a panel of points in each), evaluates an
    /// expression over two points as their states change, then clones a point into the other area
    /// and prints the tree with the IDs the project gave each node.
    /// Usage: ISTreeExample.exe
    /// </summary>
    internal class Program
    {
        private static int Main(string[] args)
        {
            ISProject project = new ISProject("Example");
            project.SetObjID(project, false);
            project.Project = project;
            ISPlaceholder layout = project.AddChild(project, new ISPlaceholder("System Layout", PlaceholderType.Root, typeof(ISSite)));
            ISSite site = project.AddChild(layout, new ISSite { Name = "Headquarters" });
            ISIOPoint door = null, lamp = null;
            foreach (string areaName in new[] { "Lobby", "Vault" })
            {
                ISObject area = project.AddChild(site, site.CreateChild(areaName));
                ISRTU panel = project.AddChild(area, new ISRTU(SpecialRTUType.VirtualPoints) { Name = areaName + " Panel" });
                if (door == null)
                {
                    door = project.AddChild(panel, new ISIOPoint { Name = "Door Open" });
                    lamp = project.AddChild(panel, new ISIOPoint { Name = "Alarm Lamp" });
                }
            }

            // "Door Open AND NOT Alarm Lamp", folded left to right.
            List<Expression> expression = new List<Expression>
            {
                new Expression(door, (int)PointSelectionType.State, ExprQualifierType.None, ExprOperatorType.And),
                new Expression(lamp, (int)PointSelectionType.State, ExprQualifierType.Not)
            };
            foreach (bool[] states in new[] { new[] { false, false }, new[] { true, false }, new[] { true, true } })
            {
                door.State = states[0];
                lamp.State = states[1];
                Console.WriteLine("door {0,-5} lamp {1,-5} -> {2} = {3}", states[0], states[1],
                    string.Join(" ", expression), Expression.Evaluate(expression));
            }

            ISObject vaultPanel = project.FindNodeByPath("Example:System Layout:Headquarters:Vault:Vault Panel");
            ISObject copy = project.AddChild(vaultPanel, project.Clone(door));
            Console.WriteLine("Cloned {0} into {1}: {2}", door.ValueName, vaultPanel.Name, copy.ValueName);
            Print(project, "");
            return copy != door && project.FindNodeByID(copy.ID) == copy ? 0 : 1;
        }

        private static void Print(ISObject node, string indent)
        {
            Console.WriteLine("{0}[{1}] {2} ({3})", indent, node.ID, node.Name, node.GetType().Name);
            foreach (ISObject child in node)
                Print(child, indent + "  ");
        }
    }
}
