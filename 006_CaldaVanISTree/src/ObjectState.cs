/*
 * Holds every appearance and behaviour setting for one state of an object: borders, colours and
 * fill, texture and image, label text, font and shadow, a pop-up position, a list of active
 * expressions and six action arrays for mouse and activation events. Both constructors run Init
 * first, so the expression list and the action arrays start non-null. Update copies another state
 * value by value, and the copy constructor then replaces the copied collections with fresh empty
 * ones. UpdateTargets rebinds the texture, image, expressions and actions of a list of states to
 * the nodes of a project, and FindOrCreateExpression grows the expression list on demand.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using CaldaVan.CommonUtil;
using CaldaVan.UIFramework;

namespace CaldaVan.ISTree
{
  [Layout(LayoutType.Single, false)]
  public class ObjectState
  {
    public string            Name                     { get; set; }
    public bool              IsLockObject             { get; set; }
    public bool              IsInvisible              { get; set; }
    public bool              Is3DStyle                { get; set; }
    public byte              InsideBorderWidth        { get; set; }
    public byte              MiddleBorderWidth        { get; set; }
    public byte              OutsideBorderWidth       { get; set; }
    public bool              IsInsideRaised           { get; set; }
    public bool              IsOutsideRaised          { get; set; }
    public Color             InteriorColor            { get; set; }
    public Color             HighlightColor           { get; set; }
    public Color             ShadowColor              { get; set; }
    public Color             GradientColor            { get; set; }
    public Color             HatchColor               { get; set; }
    public byte              HatchStyle               { get; set; }
    public FillStyles        FillStyle                { get; set; }
    public GradientStyles    GradientStyle            { get; set; }
    [ControlType (UIControlType.Custom, LabelID = "OBJECTSTATETEXTURE", Label = "Texture:")]
    [RuleType(UIRuleType.DoesNotHaveParents, DataType = typeof(ISImage))]
    public ISImage           Texture                  { get; set; }
    public double            RotationAngle            { get; set; }
    public UInt16            FlashToState             { get; set; }
    public UInt16            FlashRate                { get; set; }
    [ControlType (UIControlType.Custom, LabelID = "OBJECTSTATEIMAGE", Label = "Image:")]
    [RuleType (UIRuleType.DoesNotHaveParents, DataType = typeof(ISImage))]
    public ISImage           Image                    { get; set; }
    public bool              Stretch                  { get; set; }
    /// <summary>
    /// Init never assigns Label, so a new state has a null label until it is set directly or copied
    /// by Update.
    /// </summary>
    public string            Label                    { get; set; }
    public TextFormat        LabelFont                { get; set; }
    public Color             LabelColor               { get; set; }
    public bool              LabelShadow              { get; set; }
    public Color             LabelShadowColor         { get; set; }
    public DropShadowStyles  LabelShadowStyle         { get; set; }
    public int               LabelShadowSize          { get; set; }
    [ControlType (UIControlType.Custom, LabelID = "OBJECTSTATELABELOBJ", Label = "Label Object:")]
    [RuleType(UIRuleType.DoesNotHaveParents, DataType = typeof(ISObject))]
    public ISObject          LabelObject              { get; set; }
    public HorizontalAlignment LabelHorizJust         { get; set; }
    public VerticalAlignment LabelVertJust            { get; set; }
    public int               PopUpX                   { get; set; }
    public int               PopUpY                   { get; set; }
    [ControlType (UIControlType.Custom, LabelID = "OBJECTSTATEACTIVEEXP", Label = "Active Expression:")]
    public List<Expression>  ActiveExpression         { get; set; }
    [ControlType (UIControlType.Custom, LabelID = "OBJECTSTATEMOUSEDOWN", Label = "Mouse Down Actions:")]
    public ActionArray       MouseDownActionArray     { get; set; }
    [ControlType (UIControlType.Custom, LabelID = "OBJECTSTATEMOUSEUP", Label = "Mouse Up Actions:")]
    public ActionArray       MouseUpActionArray       { get; set; }
    [ControlType (UIControlType.Custom, LabelID = "OBJECTSTATEACTIVE", Label = "Active Actions:")]
    public ActionArray       ActiveActionArray        { get; set; }
    [ControlType (UIControlType.Custom, LabelID = "OBJECTSTATEINACTIVE", Label = "Inactive Actions:")]
    public ActionArray       InactiveActionArray      { get; set; }
    [ControlType (UIControlType.Custom, LabelID = "OBJECTSTATEMOUSEENTER", Label = "Mouse Enter Actions:")]
    public ActionArray       MouseEnterActionArray    { get; set; }
    [ControlType (UIControlType.Custom, LabelID = "OBJECTSTATEMOUSELEAVE", Label = "Mouse Leave Actions:")]
    public ActionArray       MouseLeaveActionArray    { get; set; }
    [ControlType (UIControlType.HyperLink, LabelID = "OBJECTSTATEHOVEROBJECT", Label = "Hover Object:")]
    [RuleType(UIRuleType.DoesNotHaveParents, DataType = typeof(ISObject))]
    public ISObject          HoverObject              { get; set; }
    [ControlType (UIControlType.HyperLink, LabelID = "OBJECTSTATEHOVERTEXT", Label = "Hover Text:")]
    [RuleType(UIRuleType.DoesNotHaveParents, DataType = typeof(ISHoverText))]
    public ISHoverText       HoverText                { get; set; }

    /// <summary>
    /// Computed view over the six action arrays. The getter builds a new combo on every call, in
    /// the order MouseDown, MouseUp, Active, Inactive, MouseEnter, MouseLeave. The data itself
    /// stays in the six properties.
    /// </summary>
    [DoNotSerialize]
    public ComboActionArray ActionArrays
    {
      get
      {
        ComboActionArray comboArray = new ComboActionArray();
        comboArray.Add(MouseDownActionArray);
        comboArray.Add(MouseUpActionArray);
        comboArray.Add(ActiveActionArray);
        comboArray.Add(InactiveActionArray);
        comboArray.Add(MouseEnterActionArray);
        comboArray.Add(MouseLeaveActionArray);
        return comboArray;
      }
      set
      {
        // The setter reads positions 0 to 5 in the same order the getter adds them, so a combo
        // read from one state and assigned to another keeps each array on its own event. Changing
        // the order on only one side would move actions to the wrong event.
        MouseDownActionArray   = value[0];
        MouseUpActionArray     = value[1];
        ActiveActionArray      = value[2];
        InactiveActionArray    = value[3];
        MouseEnterActionArray  = value[4];
        MouseLeaveActionArray  = value[5];
      }
    }


    public ObjectState()
    {
      Init();
    }

    /// <summary>
    /// Init runs before the null check, so a null source still yields a complete default state.
    /// </summary>
    public ObjectState(ObjectState source)
    {
      Init();
      if (source != null)
      {
        Update(source);
        // Update has just made this copy point at the source's own expression list and action
        // arrays. Replacing them here means editing the copy cannot change the source's actions,
        // but the copy also starts with no expressions or actions at all.
        ActiveExpression     = new List<Expression>();
        MouseDownActionArray = new ActionArray();
        MouseUpActionArray   = new ActionArray();
        ActiveActionArray    = new ActionArray();
        InactiveActionArray  = new ActionArray();
        MouseEnterActionArray= new ActionArray();
        MouseLeaveActionArray= new ActionArray();
      }
    }


    /// <summary>
    /// Puts the defaults back, and it is public, so it can reset an existing instance as well as a
    /// new one. For example, it sets the outer border to 2 with inner and middle borders at 0, a
    /// solid light grey interior, a flash rate of 1000 and a centred black label. Label,
    /// HoverObject and HoverText keep whatever they held before.
    /// </summary>
    public void Init()
    {
      Name                  = "New State";
      IsInvisible           = false;
      Is3DStyle             = false;
      IsLockObject          = false;
      OutsideBorderWidth    = 2;
      MiddleBorderWidth     = 0;
      InsideBorderWidth     = 0;
      IsInsideRaised        = false;
      IsOutsideRaised       = false;
      InteriorColor         = Colors.LightGray;
      HighlightColor        = Colors.White;
      ShadowColor           = Colors.Black;
      GradientColor         = Colors.LightGray;
      HatchColor            = Colors.Black;
      FillStyle             = FillStyles.SolidFill;
      GradientStyle         = GradientStyles.Horizontal;
      Texture               = null;
      HatchStyle            = 0;
      RotationAngle         = 0;
      FlashToState          = 0;
      FlashRate             = 1000;
      Image                 = null;
      Stretch               = false;
      LabelHorizJust        = HorizontalAlignment.Center;
      LabelVertJust         = VerticalAlignment.Center;
      LabelColor            = Colors.Black;
      LabelObject           = null;
      LabelShadow           = false;
      LabelShadowColor      = Colors.Gray;
      LabelShadowStyle      = DropShadowStyles.TopLeft;
      LabelShadowSize       = 1;
      // The font is fetched from ISProject each time Init runs, so it follows whatever the project
      // default is at that moment.
      LabelFont             = ISProject.GetDefaultFont();
      PopUpX                = 0;
      PopUpY                = 0;
      // Each state gets its own collections here. UpdateTargets and FindOrCreateExpression call
      // into them without null checks.
      ActiveExpression      = new List<Expression>();
      MouseDownActionArray  = new ActionArray();
      MouseUpActionArray    = new ActionArray();
      ActiveActionArray     = new ActionArray();
      InactiveActionArray   = new ActionArray();
      MouseEnterActionArray = new ActionArray();
      MouseLeaveActionArray = new ActionArray();
    }

    /// <summary>
    /// The state argument must be non-null, because reading state.Name from null throws a
    /// NullReferenceException. Every value is assigned as it stands. For reference types such as
    /// List&lt;Expression&gt;, both states then hold the same object, so adding an expression
    /// through one shows up in the other.
    /// </summary>
    public void Update(ObjectState state)
    {
      Name                  = state.Name;
      IsInvisible           = state.IsInvisible;
      Is3DStyle             = state.Is3DStyle;
      IsLockObject          = state.IsLockObject;
      OutsideBorderWidth    = state.OutsideBorderWidth;
      MiddleBorderWidth     = state.MiddleBorderWidth;
      InsideBorderWidth     = state.InsideBorderWidth;
      IsInsideRaised        = state.IsInsideRaised;
      IsOutsideRaised       = state.IsOutsideRaised;
      InteriorColor         = state.InteriorColor;
      HighlightColor        = state.HighlightColor;
      ShadowColor           = state.ShadowColor;
      GradientColor         = state.GradientColor;
      HatchColor            = state.HatchColor;
      FillStyle             = state.FillStyle;
      GradientStyle         = state.GradientStyle;
      Texture               = state.Texture;
      HatchStyle            = state.HatchStyle;
      RotationAngle         = state.RotationAngle;
      FlashToState          = state.FlashToState;
      FlashRate             = state.FlashRate;
      Image                 = state.Image;
      Stretch               = state.Stretch;
      Label                 = state.Label;
      LabelHorizJust        = state.LabelHorizJust;
      LabelVertJust         = state.LabelVertJust;
      LabelColor            = state.LabelColor;
      LabelObject           = state.LabelObject;
      LabelFont             = state.LabelFont;
      LabelShadow           = state.LabelShadow;
      LabelShadowColor      = state.LabelShadowColor;
      LabelShadowStyle      = state.LabelShadowStyle;
      LabelShadowSize       = state.LabelShadowSize;
      PopUpX                = state.PopUpX;
      PopUpY                = state.PopUpY;
      HoverObject           = state.HoverObject;
      HoverText             = state.HoverText;
      ActiveExpression      = state.ActiveExpression;
      MouseDownActionArray  = state.MouseDownActionArray;
      MouseUpActionArray    = state.MouseUpActionArray;
      ActiveActionArray     = state.ActiveActionArray;
      InactiveActionArray   = state.InactiveActionArray;
      MouseEnterActionArray = state.MouseEnterActionArray;
      MouseLeaveActionArray = state.MouseLeaveActionArray;
    }

    /// <summary>
    /// For each state, Texture and Image are replaced by the node the project finds under the same
    /// ID, so afterwards they point at the project's own instances. The expressions and all six
    /// action arrays are then asked to rebind themselves. The list and every action array must be
    /// non-null. LabelObject, HoverObject and HoverText are not touched here.
    /// </summary>
    public static void UpdateTargets(List<ObjectState> states, ISProject project)
    {
      foreach (ObjectState state in states)
      {
        // A null texture or image is skipped, since reading its ID would throw.
        if (state.Texture != null)
          state.Texture = project.FindNode<ISImage>(state.Texture.ID);
        if (state.Image != null)
          state.Image = project.FindNode<ISImage>(state.Image.ID);
        Expression.UpdateTargets(state.ActiveExpression, project);
        state.MouseDownActionArray.UpdateTargets(project);
        state.MouseUpActionArray.UpdateTargets(project);
        state.ActiveActionArray.UpdateTargets(project);
        state.InactiveActionArray.UpdateTargets(project);
        state.MouseEnterActionArray.UpdateTargets(project);
        state.MouseLeaveActionArray.UpdateTargets(project);
      }
    }

    /// <summary>
    /// An index inside the list returns the existing expression. Any other index, negative or too
    /// large, appends a new expression at position Count and returns it; the requested index is not
    /// honoured. Example: with 2 expressions, asking for index 5 adds one at position 2. Starting
    /// from an empty list, asking for 0, then 1, then 2 fills those positions in order.
    /// </summary>
    public Expression FindOrCreateExpression(int index)
    {
      if ((index >= 0) && (index < ActiveExpression.Count))
        return ActiveExpression[index];
      else
      {
        Expression expression = new Expression();
        ActiveExpression.Add(expression);
        return expression;
      }
    }

    /// <summary>
    /// Returns the state's name, for example "New State" after Init.
    /// </summary>
    public override string ToString()
    {
      return Name;
    }
  }
}
