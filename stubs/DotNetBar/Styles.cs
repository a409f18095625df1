// Stand-in for the DevComponents DotNetBar control suite (not served by any registry):
// style enums, element styles and the style manager. Appearance settings are stored; the
// controls themselves keep the plain Windows Forms look.
using System.ComponentModel;
using System.Drawing;

namespace DevComponents.DotNetBar
{
    public enum eDotNetBarStyle { OfficeXP, Office2007, StyleManagerControlled }
    public enum eStyle { VisualStudio2010Blue }
    public enum eCornerType { Square, Rounded }
    public enum eButtonColor { BlueOrb, BlueWithBackground, Flat, OrangeWithBackground }
    public enum eColorSchemePart { None, ItemText, PanelBackground, PanelBackground2, PanelBorder, PanelText }
    public enum eShortcut { None, CtrlEnter, Del, F2 }
    public enum eBorderType { None, SingleLine }
    public enum eStyleBorderType { None, Etched, Solid }
    public enum eStyleTextAlignment { Near, Center }
    public enum eButtonStyle { Default, ImageAndText }
    public enum eItemAlignment { Near, Far }
    public enum eOrientation { Horizontal, Vertical }
    public enum eCheckBoxStyle { CheckBox, RadioButton }

    // A colour of an item style: a plain colour or a part of the colour scheme.
    public class ItemStyleColor
    {
        public Color Color { get; set; } = Color.Empty;
        public int Alpha { get; set; } = 255;
        public eColorSchemePart ColorSchemePart { get; set; }
    }

    // Style of a PanelEx.
    public class ItemStyle
    {
        public StringAlignment Alignment { get; set; } = StringAlignment.Near;
        public ItemStyleColor BackColor1 { get; } = new ItemStyleColor();
        public ItemStyleColor BackColor2 { get; } = new ItemStyleColor();
        public ItemStyleColor BorderColor { get; } = new ItemStyleColor();
        public ItemStyleColor ForeColor { get; } = new ItemStyleColor();
        public eBorderType Border { get; set; }
        public int GradientAngle { get; set; }
        public eCornerType CornerType { get; set; }
        public int CornerDiameter { get; set; }
    }

    // Style of an element (backgrounds, borders, tree nodes).
    public class ElementStyle : Component
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string Class { get; set; } = "";
        public eCornerType CornerType { get; set; }
        public int CornerDiameter { get; set; }
        public Color BackColor { get; set; } = Color.Empty;
        public Color BackColor2 { get; set; } = Color.Empty;
        public int BackColorGradientAngle { get; set; }
        public eColorSchemePart BackColorSchemePart { get; set; }
        public eColorSchemePart BackColor2SchemePart { get; set; }
        public Color BorderColor { get; set; } = Color.Empty;
        public eColorSchemePart BorderColorSchemePart { get; set; }
        public Color BorderTopColor { get; set; } = Color.Empty;
        public eStyleBorderType BorderTop { get; set; }
        public eStyleBorderType BorderBottom { get; set; }
        public eStyleBorderType BorderLeft { get; set; }
        public eStyleBorderType BorderRight { get; set; }
        public int BorderTopWidth { get; set; }
        public int BorderBottomWidth { get; set; }
        public int BorderLeftWidth { get; set; }
        public int BorderRightWidth { get; set; }
        public int PaddingTop { get; set; }
        public int PaddingBottom { get; set; }
        public int PaddingLeft { get; set; }
        public int PaddingRight { get; set; }
        public Color TextColor { get; set; } = Color.Empty;
        public eColorSchemePart TextColorSchemePart { get; set; }
        public eStyleTextAlignment TextAlignment { get; set; }
        public eStyleTextAlignment TextLineAlignment { get; set; }
        public Color TextShadowColor { get; set; } = Color.Empty;
        public Point TextShadowOffset { get; set; }
    }

    // Keeps the chosen application style; the stand-in draws every control in the plain look.
    public class StyleManager : Component
    {
        public StyleManager() { }
        public StyleManager(IContainer container) { container?.Add(this); }
        public eStyle ManagerStyle { get; set; }
    }
}
