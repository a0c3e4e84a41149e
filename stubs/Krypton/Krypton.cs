// Stand-in for the Krypton WinForms toolkit, which is not served here: thin subclasses of the
// WinForms controls with only the members the migration tool's designer sets. The palette
// values are kept; the back and content colours and fonts are applied to the plain control.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ComponentFactory.Krypton.Toolkit
{
    [Flags]
    public enum PaletteDrawBorders { None = 0, Top = 1, Bottom = 2, Left = 4, Right = 8, All = 15 }
    public enum PaletteGraphicsHint { Inherit, None, AntiAlias }
    public enum PaletteMode { Global, ProfessionalSystem, Custom }

    public class PaletteBack
    {
        public Color Color1 { get; set; }
        public Color Color2 { get; set; }
        public float ColorAngle { get; set; }
    }

    public class PaletteBorder : PaletteBack
    {
        public PaletteDrawBorders DrawBorders { get; set; }
        public PaletteGraphicsHint GraphicsHint { get; set; }
        public int Rounding { get; set; }
        public int Width { get; set; }
    }

    public class PaletteContentText
    {
        public Color Color1 { get; set; }
        public Color Color2 { get; set; }
        public Font Font { get; set; }
    }

    public class PaletteContent
    {
        public Color Color1 { get; set; }
        public Font Font { get; set; }
        public Padding Padding { get; set; }
        public PaletteContentText ShortText { get; } = new PaletteContentText();
    }

    public class PaletteTriple
    {
        public PaletteBack Back { get; } = new PaletteBack();
        public PaletteBorder Border { get; } = new PaletteBorder();
        public PaletteContent Content { get; } = new PaletteContent();
        public int ButtonEdgeInset { get; set; }
    }

    public class PaletteComboBoxStates
    {
        public PaletteTriple ComboBox { get; } = new PaletteTriple();
    }

    public class PaletteFormStyles { public PaletteTriple_State FormMain { get; } = new PaletteTriple_State(); }
    public class PaletteHeaderStyles { public PaletteTriple_State HeaderForm { get; } = new PaletteTriple_State(); }
    public class PaletteTriple_State { public PaletteTriple StateCommon { get; } = new PaletteTriple(); }

    public class KryptonPalette : Component
    {
        public KryptonPalette() { }
        public KryptonPalette(IContainer container) { container?.Add(this); }
        public PaletteFormStyles FormStyles { get; } = new PaletteFormStyles();
        public PaletteHeaderStyles HeaderStyles { get; } = new PaletteHeaderStyles();
    }

    public class KryptonForm : Form
    {
        public KryptonPalette Palette { get; set; }
        public PaletteMode PaletteMode { get; set; }
    }

    public class ButtonValues { internal Control Owner; public string Text { get => Owner.Text; set => Owner.Text = value; } }

    public class KryptonButton : Button
    {
        public KryptonButton() { Values = new ButtonValues { Owner = this }; }
        public ButtonValues Values { get; }
        public PaletteMode PaletteMode { get; set; }
        public PaletteTriple OverrideDefault { get; } = new PaletteTriple();
        public PaletteTriple StateCommon { get; } = new PaletteTriple();
        public PaletteTriple StatePressed { get; } = new PaletteTriple();
        public PaletteTriple StateTracking { get; } = new PaletteTriple();

        /// <summary>
        /// StateCommon colours and font are copied only once, when the control is created, and the
        /// pressed, tracking and override palettes are never read, unlike Krypton, which paints
        /// each state from its palettes.
        /// </summary>
        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            if (!StateCommon.Back.Color1.IsEmpty) BackColor = StateCommon.Back.Color1;
            if (!StateCommon.Content.ShortText.Color1.IsEmpty) ForeColor = StateCommon.Content.ShortText.Color1;
            if (StateCommon.Content.ShortText.Font != null) Font = StateCommon.Content.ShortText.Font;
        }
    }

    public class KryptonComboBox : ComboBox, ISupportInitialize
    {
        public PaletteComboBoxStates StateCommon { get; } = new PaletteComboBoxStates();
        public void BeginInit() { }
        /// <summary>
        /// Here the palette reaches the plain ComboBox only at EndInit, so StateCommon changes made
        /// later are lost, unlike Krypton, which applies palette changes as they are made.
        /// </summary>
        public void EndInit()
        {
            if (!StateCommon.ComboBox.Content.Color1.IsEmpty) ForeColor = StateCommon.ComboBox.Content.Color1;
            if (StateCommon.ComboBox.Content.Font != null) Font = StateCommon.ComboBox.Content.Font;
        }
    }
}
