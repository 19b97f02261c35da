/*
 * Holds the shared visual theme for the custom controls: a table of named colors and one style
 * object per kind of control. Scheme creates each style object once, in a static field. Each
 * constructor fills its properties from ColorTable and the two Segoe UI family names. Derived
 * styles run their base constructor first and then overwrite only some values, so the rest are
 * inherited. Since the fields and properties are public and writable, a change made through Scheme
 * is seen by every later reader.
 */
using System.Drawing;
using System.Windows.Forms;

namespace GaldaVel.Controls
{
	internal static class Common
	{
		/// <summary>
		/// Colors are mutable static fields, and reassigning one does not update styles that were
		/// already built from it.
		/// </summary>
		public static class ColorTable
		{
			public static Color White = Color.White;
			public static Color LightGreen = Color.FromArgb(171, 196, 119);
			public static Color MediumGreen = Color.FromArgb(168, 180, 0);
			public static Color MediumPlusGreen = Color.FromArgb(105, 146, 58);
			/// <summary>
			/// DarkGreen, MediumPlusGreen and _DarkGreen hold the same RGB value, so each must be
			/// changed separately.
			/// </summary>
			public static Color DarkGreen = Color.FromArgb(105, 146, 58);
			public static Color LightGrey = Color.FromArgb(238, 238, 238);
			public static Color MediumLightGrey = Color.FromArgb(188, 188, 188);
			public static Color MediumGrey = Color.FromArgb(127, 129, 133);
			public static Color DarkGrey = Color.FromArgb(57, 59, 63);
			public static Color MediumBlue = Color.FromArgb(84, 139, 212);
			public static Color LighterBlue = Color.FromArgb(125, 167, 223);
			public static Color DarkBlue = Color.FromArgb(56, 85, 122);
			public static Color Black = Color.Black;
			public static Color _LightOrange = Color.FromArgb(255, 176, 83);
			public static Color _MediumOrange = Color.FromArgb(233, 131, 0);
			public static Color _MediumGreen = Color.FromArgb(113, 171, 4);
			public static Color _DarkGreen = Color.FromArgb(105, 146, 58);
			public static Color _LightBlue = Color.FromArgb(224, 233, 239);
			public static Color _MediumBlue = Color.FromArgb(193, 211, 222);
			public static Color _DarkBlue = Color.FromArgb(77, 99, 132);
		}

		public static class Scheme
		{
			//FontFamily Names
			public const string FamilyName = "Segoe UI";
			public const string FamilyNameLight = "Segoe UI Light";
			/// <summary>
			/// Each style object is created once and shared, so all controls reading one field see
			/// the same Font and Color instances.
			/// </summary>
			public static _ListView ListView = new _ListView();
			public static _Button Button = new _Button();
			public static _TextBox TextBox = new _TextBox();
			public static _OptionBlockList OptionBlockList = new _OptionBlockList();
			public static _StatusPanel StatusPanel = new _StatusPanel();
			public static _InfoPanel InfoPanel = new _InfoPanel();
			public static _OptionBlock OptionBlock = new _OptionBlock();
			public static _CommandButton CommandButton = new _CommandButton();
			public static _Form Form = new _Form();
			public static _SlidingForm SlidingForm = new _SlidingForm();
			public static _CommandBar CommandBar = new _CommandBar();
			public static _FormCommandBar FormCommandBar = new _FormCommandBar();
			public static _StatusBar StatusBar = new _StatusBar();
			public static _InfoBlock InfoBlock = new _InfoBlock();
			public static _Label Label = new _Label();
			public static _LinkLabel LinkLabel = new _LinkLabel();
			public static _CommandBarTitle CommandBarTitle = new _CommandBarTitle();
			/// <summary>
			/// Declared as the base type but holding the derived _FormCommandBarTitle, which adds
			/// nothing and so matches the command bar title values.
			/// </summary>
			public static _CommandBarTitle FormCommandBarTitle = new _FormCommandBarTitle();
			public static _PageTitle PageTitle = new _PageTitle();
			public static _CommandBarLinkLabel CommandBarLinkLabel = new _CommandBarLinkLabel();
			public static _ComboBox ComboBox = new _ComboBox();

			public class _ListView
			{
				public _ListView()
				{
					// Headers use the bold regular family at 11 points, while rows and the
					// empty-list text use the light family at the same size.
					HeaderFont = new Font(FamilyName, 11, FontStyle.Bold, GraphicsUnit.Point, 0);
					HeaderBackColor = ColorTable.White;
					HeaderForeColor = ColorTable._DarkBlue;
					HeaderDividerColor = ColorTable._LightBlue;
					HeaderDividerWidth = 1;
					Font = new Font(FamilyNameLight, 11, FontStyle.Regular, GraphicsUnit.Point, 0);
					ForeColor = ColorTable._DarkBlue;
					HighlightBackColor = ColorTable._MediumBlue;
					HighlightForeColor = ColorTable._DarkBlue;
					EmptyFont = new Font(FamilyNameLight, 11, FontStyle.Regular, GraphicsUnit.Point, 0);
					// The empty-list text stands out in orange, unlike the blue row text.
					EmptyForeColor = ColorTable._MediumOrange;
				}

				public Font HeaderFont { get; set; }
				public Color HeaderForeColor { get; set; }
				public Color HeaderBackColor { get; set; }
				public Color HeaderDividerColor { get; set; }
				public int HeaderDividerWidth { get; set; }
				public Font Font { get; set; }
				public Color ForeColor { get; set; }
				public Color HighlightBackColor { get; set; }
				public Color HighlightForeColor { get; set; }
				public Font EmptyFont { get; set; }
				public Color EmptyForeColor { get; set; }
			}

			public class _Button
			{
				public _Button()
				{
					// Buttons are dark blue with white text at 12.5 points.
					Font = new Font(FamilyName, 12.5f, FontStyle.Regular, GraphicsUnit.Point, 0);
					BackColor = ColorTable._DarkBlue;
					ForeColor = ColorTable.White;
				}

				public Font Font { get; set; }
				public Color BackColor { get; set; }
				public Color ForeColor { get; set; }
			}

			public class _TextBox
			{
				public _TextBox()
				{
					BackColor = ColorTable.White;
					ForeColor = ColorTable._DarkBlue;
					// Hint text and the one-pixel border share the same pale blue, set apart from
					// the dark blue text.
					HintForeColor = ColorTable._MediumBlue;
					BorderColor = ColorTable._MediumBlue;
					BorderWidth = 1;
					Font = new Font(FamilyNameLight, 12.5f, FontStyle.Regular, GraphicsUnit.Point, 0);
				}

				public Color BackColor { get; set; }
				public Color ForeColor { get; set; }
				public Color HintForeColor { get; set; }
				public Color BorderColor { get; set; }
				public int BorderWidth { get; set; }
				public Font Font { get; set; }
			}

			public class _OptionBlockList
			{
				public _OptionBlockList()
				{
					BackColor = ColorTable._LightBlue;
					// Padding is a plain pixel count, not a Padding structure.
					Padding = 10;
				}

				public Color BackColor { get; set; }
				public int Padding { get; set; }
			}

			public class _StatusPanel
			{
				public _StatusPanel()
				{
					BackColor = ColorTable._LightBlue;
					// The status title is bold at 18.5 points, while its body text keeps the
					// default _Label style.
					Title = new _Label { Font = new Font(FamilyName, 18.5f, FontStyle.Bold, GraphicsUnit.Point, 0) };
					Text = new _Label();
				}

				public Color BackColor { get; set; }
				public _Label Title { get; set; }
				public _Label Text { get; set; }
			}

			public class _InfoPanel
			{
				public _InfoPanel()
				{
					BackColor = ColorTable._LightBlue;
					// The info panel title matches the status title's size, but is not bold.
					Title = new _Label { Font = new Font(FamilyName, 18.5f, FontStyle.Regular, GraphicsUnit.Point, 0) };
				}

				public Color BackColor { get; set; }
				public _Label Title { get; set; }
			}

			public class _OptionBlock
			{
				public _OptionBlock()
				{
					// Option blocks show white text on orange with a three-pixel light orange
					// border, and the link looks the same when hot.
					Label = new _LinkLabel
					{
						ForeColor = ColorTable.White,
						Font = new Font(FamilyName, 16.5f, FontStyle.Regular, GraphicsUnit.Point, 0),
						HotForeColor = ColorTable.White,
						HotFont = new Font(FamilyName, 16.5f, FontStyle.Regular, GraphicsUnit.Point, 0),
					};

					Info = new _Label { ForeColor = ColorTable.White };
					BackColor = ColorTable._MediumOrange;
					BorderColor = ColorTable._LightOrange;
					BorderWidth = 3;
				}

				public _LinkLabel Label { get; set; }
				public _Label Info { get; set; }
				public Color BackColor { get; set; }
				public Color BorderColor { get; set; }
				public int BorderWidth { get; set; }
			}

			/// <summary>
			/// The base _OptionBlock constructor runs first, so BorderColor stays light orange from
			/// it, while Label, Info, BackColor and BorderWidth are replaced.
			/// </summary>
			public class _CommandButton : _OptionBlock
			{
				public _CommandButton()
				{
					Label = new _LinkLabel
					{
						ForeColor = ColorTable._DarkBlue,
						Font = new Font(FamilyNameLight, 16.5f, FontStyle.Regular, GraphicsUnit.Point, 0),
						HotForeColor = ColorTable.MediumBlue,
						HotFont = new Font(FamilyNameLight, 16.5f, FontStyle.Regular, GraphicsUnit.Point, 0),
					};

					Info = new _Label { ForeColor = ColorTable.MediumGrey, Font = new Font(FamilyNameLight, 10.5f, FontStyle.Regular, GraphicsUnit.Point, 0) };
					BackColor = ColorTable.White;
					// A border width of zero, set after the inherited value of 3, removes the
					// border.
					BorderWidth = 0;
				}
			}

			public class _Form
			{
				public _Form()
				{
					BackColor = ColorTable.White;
				}

				public Color BackColor { get; set; }
			}

			public class _SlidingForm
			{
				public _SlidingForm()
				{
					BackColor = ColorTable.MediumBlue;
				}

				public Color BackColor { get; set; }
			}

			public class _CommandBar
			{
				public _CommandBar()
				{
					BackColor = ColorTable.White;
				}

				public Color BackColor { get; set; }
			}

			/// <summary>
			/// Inherits the white background of _CommandBar without change.
			/// </summary>
			public class _FormCommandBar : _CommandBar
			{

			}

			public class _StatusBar : _CommandBar
			{
				public _StatusBar()
				{
					// Overwrites the white that the _CommandBar constructor set just before.
					BackColor = ColorTable._LightBlue;
				}
			}

			public class _Label
			{
				public _Label()
				{
					// Every _Label-derived style starts from light 11.5 points in dark blue unless
					// its constructor replaces these.
					Font = new Font(FamilyNameLight, 11.5f, FontStyle.Regular, GraphicsUnit.Point, 0);
					ForeColor = ColorTable._DarkBlue;
				}

				public Font Font { get; set; }
				public Color ForeColor { get; set; }
			}

			public class _InfoBlock : _Label
			{
				public _InfoBlock()
				{
					// Overrides the _Label base values with white text on dark blue in the regular
					// family, plus a 10-pixel padding of its own.
					ForeColor = ColorTable.White;
					BackColor = ColorTable._DarkBlue;
					Font = new Font(FamilyName, 11.5f, FontStyle.Regular, GraphicsUnit.Point, 0);
					Padding = 10;
				}

				public Color BackColor { get; set; }
				public int Padding { get; set; }
			}

			public class _LinkLabel
			{
				public _LinkLabel()
				{
					Font = new Font(FamilyNameLight, 12.5f, FontStyle.Regular, GraphicsUnit.Point, 0);
					ForeColor = ColorTable.DarkBlue;
					HotFont = new Font(FamilyNameLight, 12.5f, FontStyle.Regular, GraphicsUnit.Point, 0);
					HotForeColor = ColorTable.MediumBlue;
					// Selected links switch to the bold regular family, while normal and hot links
					// use the light family.
					SelectedFont = new Font(FamilyName, 12.5f, FontStyle.Bold, GraphicsUnit.Point, 0);
					SelectedForeColor = ColorTable._DarkBlue;
				}

				public Font Font { get; set; }
				public Color ForeColor { get; set; }
				public Font HotFont { get; set; }
				public Color HotForeColor { get; set; }
				public Font SelectedFont { get; set; }
				public Color SelectedForeColor { get; set; }
			}

			public class _CommandBarTitle : _Label
			{
				public _CommandBarTitle()
				{
					Font = new Font(FamilyNameLight, 16.5f, FontStyle.Bold, GraphicsUnit.Point, 0);
					ForeColor = ColorTable.White;
					// ForeColor is assigned twice, and the later value, _DarkGreen, is the one
					// that takes effect.
					ForeColor = ColorTable._DarkGreen;
				}
			}

			public class _FormCommandBarTitle : _CommandBarTitle
			{

			}

			public class _PageTitle : _Label
			{
				public _PageTitle()
				{
					Font = new Font(FamilyName, 18.5f, FontStyle.Bold, GraphicsUnit.Point, 0);
					ForeColor = ColorTable._DarkBlue;
				}
			}

			/// <summary>
			/// Only the normal and hot look change here, so SelectedFont and SelectedForeColor keep
			/// the _LinkLabel values.
			/// </summary>
			public class _CommandBarLinkLabel : _LinkLabel
			{
				public _CommandBarLinkLabel()
				{
					Font = new Font(FamilyName, 16.5f, FontStyle.Regular, GraphicsUnit.Point, 0);
					ForeColor = ColorTable._DarkBlue;
					HotFont = new Font(FamilyName, 16.5f, FontStyle.Regular, GraphicsUnit.Point, 0);
					HotForeColor = ColorTable._MediumBlue;
				}
			}

			public class _ComboBox
			{
				public _ComboBox()
				{
					// The combo box label uses the regular family at 11 points rather than the
					// light default of _Label.
					Label = new _Label { ForeColor = ColorTable._DarkBlue, Font = new Font(FamilyName, 11, FontStyle.Regular, GraphicsUnit.Point, 0) };
					BackColor = ColorTable.White;
					BorderColor = ColorTable._MediumOrange;
					// The three-pixel orange border matches the option block border width.
					BorderWidth = 3;						
				}

				public _Label Label { get; set; }
				public Color BackColor { get; set; }
				public Color BorderColor { get; set; }
				public int BorderWidth { get; set; }
			}
		}
		
	}
}
