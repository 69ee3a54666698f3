/*
 * Defines an input point. It accepts the base point's actions, force actions when forcing is
 * supported, and a fixed set of alarm and event actions. It can auto-create a 75 by 25 button
 * screen object with a Normal state and an Alarm state. The Alarm state is driven by an expression
 * on this input.
 */
using System;
using CaldaVan.CommonUtil;
using CaldaVan.UIFramework;

namespace CaldaVan.ISTree
{
   [Layout(LayoutType.XML)]
   public class ISInput : ISIOPoint
   {
      public ISInput()
         : base()
      {
         Name = "New Input";
      }

      #region IObjectExpression

      public override bool IsValidAction(ActionType actionType)
      {
         if (BaseIsValidAction(actionType))
            return true;
         else
         {
            switch (actionType)
            {
               case ActionType.ForceOn:
               case ActionType.ForceOff:
               case ActionType.ClearForce:
                  // Force actions are accepted only when SupportsForce is true.
                  return SupportsForce;

               case ActionType.ShuntAlarm:
               case ActionType.ClearShunt:
               case ActionType.SelectEvent:
               case ActionType.AckEvent:
               case ActionType.ClearEvent:
               case ActionType.CurrentEvent:
                  return true;
            }
         }
         return false;
      }

      public override T AutoCreate<T>()
      {
         // Only an ISScreenObject can be auto-created; any other T gives null.
         if (typeof(T) == typeof(ISScreenObject))
         {
            //Click Sound
            ISSound sound = Project.Root_ApplicationSounds.FindChild<ISSound>("Click.wav");

            //ScreenObject
            ISScreenObject screenObject = new ISScreenObject();
            screenObject.Name          = Name;
            screenObject.Style         = ScreenObjectStyle.Button;
            screenObject.LogOnClick    = true;
            screenObject.SetRectRegion(0, 0, 75, 25);

            //Default State
            ObjectState state = screenObject.States[0];
            // States[0] is the state the new screen object already has; here it is renamed and
            // labelled with this input.
            state.Name        = "Normal";
            state.LabelObject = this;

            //Alarm State
            state = screenObject.CreateState();
            // The created state joins States only at the end, after its expression, colours and
            // label are set.
            state.Name      = "Alarm";
            state.ActiveExpression.Add(new Expression(this, 0, ExprQualifierType.None, ExprOperatorType.And));
            state.InteriorColor = System.Windows.Media.Colors.Red;
            state.LabelObject   = this;
            state.LabelColor    = System.Windows.Media.Colors.White;
            screenObject.States.Add(state);

            return screenObject as T;
         }

         return null;
      }

      #endregion IObjectExpression
   }
}
