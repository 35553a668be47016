/*
 * Builds a dark style sheet in code. Build fills a caller-supplied Styles collection with one
 * Style per selector, and each Style holds setters for layout, color and font properties. Small
 * helpers compose the selectors: an exact control type plus a class, optionally with :pointerover,
 * or the ContentPresenter inside a button's template. Other helpers build the setters: color
 * strings go through Avalonia's BrushConverter and font strings become FontFamily objects. A
 * XamlIlContext parent stack is shared by all the helpers. The root is pushed first, context-aware
 * NewStyle and SetBrush push their object while it is filled, and the matching AddStyle or the end
 * of SetBrush pops it. Styles are appended in source order, and that order decides which setter
 * wins when two matching styles set the same property on one control.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Styling;

namespace CompiledAvaloniaXaml {
    internal partial class AvaloniaResources {

        /// <summary>
        /// Avalonia resource URI for a font file embedded in this assembly, with the part after #
        /// naming the family to take from that file. SetFont turns it into a FontFamily for the
        /// large numeric reading styles.
        /// </summary>
        private const string QuartzFont = "avares://Evrelin.Scale.Avalonia/Fonts/QuartzEF.ttf#QuartzEF";
        /// <summary>
        /// Same URI form as QuartzFont, pointing at a second embedded font. It is used only by the
        /// LogLineText and radioButtonText TextBlock styles.
        /// </summary>
        private const string GilroyFont = "avares://Evrelin.Scale.Avalonia/Fonts/GilroyRegular.ttf#Gilroy-Regular";

        /// <summary>
        /// Fills resRoot in place. Each style is appended with Add, so styles already in the
        /// collection stay ahead of these ones, and calling Build twice on the same collection
        /// appends a second full set. Nothing is returned; the caller keeps using the collection it
        /// passed in.
        /// </summary>
        public static void Build(global::System.IServiceProvider serviceProvider, Styles resRoot) {
            // The context carries the service provider, the namespace info object and the base URI
            // of the dark style sheet. BrushConverter later receives this context as its type
            // descriptor context, and SetFont reads the base URI from it, so the context must
            // exist before any setter is built.
            global::XamlIlContext.Context<Styles> context = new global::XamlIlContext.Context<Styles>(serviceProvider, new object[] { DarkStylesNamespaceInfo.Singleton }, "avares://Evrelin.Scale.Avalonia/Styles/Dark.xaml");
            // Root and intermediate root both point at the collection being filled, so anything
            // that asks the context for the root gets resRoot while the styles are being built.
            context.RootObject = resRoot;
            context.IntermediateRoot = resRoot;
            Styles styles = resRoot;
            // Bottom of the parent stack for the whole build. The PopParent after the last style
            // removes it, so every push made by the helpers in between must be popped in turn for
            // that final pop to hit this entry.
            context.PushParent(styles);
            // One variable is reused for every style. Each block assigns a fresh Style, fills its
            // Setters and hands it to AddStyle before the next block overwrites the reference.
            Style style;

            // The brush string has eight hex digits, which Avalonia's color parsing reads as alpha
            // followed by red, green and blue. The leading a8 is 168 of 255, so this TextBlock
            // background is roughly two-thirds opaque rather than solid.
            style = NewStyle(context, OfClass(typeof(TextBlock), "TransparentShit"));
            style.Setters.Add(SetBrush(context, TextBlock.BackgroundProperty, "#a800ff5e"));
            AddStyle(context, styles, style);

            // Built with the overloads that skip the context because no setter here converts a
            // brush. Thickness takes left, top, right and bottom, so 20 pushes the panel 20 units
            // in from its left edge only.
            style = NewStyle(OfClass(typeof(StackPanel), "mainReadingDetailTextBoxLeft"));
            style.Setters.Add(Set(StackPanel.OrientationProperty, Orientation.Horizontal));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Left));
            style.Setters.Add(Set(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
            style.Setters.Add(Set(Layoutable.MarginProperty, new Thickness(20d, 0d, 0d, 0d)));
            AddStyle(styles, style);

            // Passing null as the previous selector starts a fresh chain, and OfType matches the
            // exact type with no class required. Every ComboBoxItem therefore gets this background
            // and foreground, but a subclass of ComboBoxItem would not match.
            style = NewStyle(context, Selectors.OfType(null, typeof(ComboBoxItem)));
            style.Setters.Add(SetBrush(context, TemplatedControl.BackgroundProperty, "#241033"));
            style.Setters.Add(SetBrush(context, TemplatedControl.ForegroundProperty, "#FFFFFF"));
            AddStyle(context, styles, style);

            // OfClass is handed the :pointerover pseudo-class in place of a class name, giving the
            // selector ComboBoxItem:pointerover. This rule comes after the plain ComboBoxItem
            // rule, so while the pointer is over an item its foreground changes from #FFFFFF to
            // #68338C. The background stays #241033 in both states.
            style = NewStyle(context, OfClass(typeof(ComboBoxItem), ":pointerover"));
            style.Setters.Add(SetBrush(context, TemplatedControl.BackgroundProperty, "#241033"));
            style.Setters.Add(SetBrush(context, TemplatedControl.ForegroundProperty, "#68338C"));
            AddStyle(context, styles, style);

            // The zero border thickness removes the combo box's outline, so only its bold 16-point
            // white text stands out against its surroundings.
            style = NewStyle(context, OfClass(typeof(ComboBox), "mainReadingDetailTextBoxRightCombo"));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Left));
            style.Setters.Add(Set(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
            style.Setters.Add(Set(TemplatedControl.FontSizeProperty, 16d));
            style.Setters.Add(SetBrush(context, TemplatedControl.ForegroundProperty, "#FFFFFF"));
            style.Setters.Add(Set(TemplatedControl.FontWeightProperty, FontWeight.Bold));
            style.Setters.Add(Set(TemplatedControl.BorderThicknessProperty, new Thickness(0d, 0d, 0d, 0d)));
            AddStyle(context, styles, style);

            // Right-hand counterpart of mainReadingDetailTextBoxLeft. The Thickness gives 20 on
            // the right side instead of the left, so the two panels sit inset by the same amount
            // from opposite edges.
            style = NewStyle(OfClass(typeof(StackPanel), "mainReadingDetailTextBoxRight"));
            style.Setters.Add(Set(StackPanel.OrientationProperty, Orientation.Horizontal));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Right));
            style.Setters.Add(Set(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
            style.Setters.Add(Set(Layoutable.MarginProperty, new Thickness(0d, 0d, 20d, 0d)));
            AddStyle(styles, style);

            // The StackPanel and TextBlock styles both use the class mainReadingNumber, but each
            // selector includes its control type, so panels get only orientation and alignment and
            // text blocks get only the font settings.
            style = NewStyle(OfClass(typeof(StackPanel), "mainReadingNumber"));
            style.Setters.Add(Set(StackPanel.OrientationProperty, Orientation.Horizontal));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center));
            style.Setters.Add(Set(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
            style.Setters.Add(Set(Layoutable.MarginProperty, new Thickness(0d, 0d, 0d, 0d)));
            AddStyle(styles, style);

            // Panel style for the mainMinimalReadingNumberSmall class; a TextBlock carrying that
            // same class gets its own style further down.
            style = NewStyle(OfClass(typeof(StackPanel), "mainMinimalReadingNumberSmall"));
            style.Setters.Add(Set(StackPanel.OrientationProperty, Orientation.Horizontal));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center));
            style.Setters.Add(Set(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
            style.Setters.Add(Set(Layoutable.MarginProperty, new Thickness(0d, 0d, 0d, 0d)));
            AddStyle(styles, style);

            // Bottom vertical alignment places this text at the bottom of its layout slot, not in
            // the middle like most of the text styles here.
            style = NewStyle(context, OfClass(typeof(TextBlock), "ButtonTextWhite"));
            style.Setters.Add(Set(TextBlock.FontSizeProperty, 16d));
            style.Setters.Add(SetBrush(context, TextBlock.ForegroundProperty, "#FFFFFF"));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center));
            style.Setters.Add(Set(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Bottom));
            AddStyle(context, styles, style);

            // Top-aligned counterpart of ButtonTextWhite at twice its font size, 32 against 16.
            style = NewStyle(context, OfClass(typeof(TextBlock), "HeadingTextWhite"));
            style.Setters.Add(Set(TextBlock.FontSizeProperty, 32d));
            style.Setters.Add(SetBrush(context, TextBlock.ForegroundProperty, "#FFFFFF"));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center));
            style.Setters.Add(Set(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Top));
            AddStyle(context, styles, style);

            // Font sizes are double literals with the d suffix, so the boxed value stored in the
            // Setter is a double, the type TextBlock.FontSize holds. The font comes from
            // QuartzFont through SetFont.
            style = NewStyle(context, OfClass(typeof(TextBlock), "mainReadingNumber"));
            style.Setters.Add(Set(TextBlock.FontSizeProperty, 120d));
            style.Setters.Add(SetBrush(context, TextBlock.ForegroundProperty, "#FFFFFF"));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center));
            style.Setters.Add(Set(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
            style.Setters.Add(SetFont(context, TextBlock.FontFamilyProperty, QuartzFont));
            AddStyle(context, styles, style);

            // Whole-number part of a split reading. It is right-aligned at size 90, and the
            // decimal style below is left-aligned at 50, so in a horizontal panel the two parts
            // meet where the slot of one ends and the next begins.
            style = NewStyle(context, OfClass(typeof(TextBlock), "mainReadingNumberWhole"));
            style.Setters.Add(Set(TextBlock.FontSizeProperty, 90d));
            style.Setters.Add(SetBrush(context, TextBlock.ForegroundProperty, "#FFFFFF"));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Right));
            style.Setters.Add(Set(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
            style.Setters.Add(SetFont(context, TextBlock.FontFamilyProperty, QuartzFont));
            AddStyle(context, styles, style);

            // Thickness order is left, top, right and bottom, so this is a bottom margin of 64. A
            // vertically centered element is centered in its slot minus its margin, so a 64 bottom
            // margin lifts the text's center by 32 units. Without it, the smaller 50-size digits
            // would sit centered on the taller 90-size whole number.
            style = NewStyle(context, OfClass(typeof(TextBlock), "mainReadingNumberDecimal"));
            style.Setters.Add(Set(TextBlock.FontSizeProperty, 50d));
            style.Setters.Add(SetBrush(context, TextBlock.ForegroundProperty, "#FFFFFF"));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Left));
            style.Setters.Add(Set(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
            style.Setters.Add(SetFont(context, TextBlock.FontFamilyProperty, QuartzFont));
            style.Setters.Add(Set(Layoutable.MarginProperty, new Thickness(0d, 0d, 0d, 64d)));
            AddStyle(context, styles, style);

            // Size 75 in the numeric font, centered both ways, for a smaller reading than the
            // 120-size mainReadingNumber.
            style = NewStyle(context, OfClass(typeof(TextBlock), "mainReadingNumberSmall"));
            style.Setters.Add(Set(TextBlock.FontSizeProperty, 75d));
            style.Setters.Add(SetBrush(context, TextBlock.ForegroundProperty, "#FFFFFF"));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center));
            style.Setters.Add(Set(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
            style.Setters.Add(SetFont(context, TextBlock.FontFamilyProperty, QuartzFont));
            AddStyle(context, styles, style);

            // Unlike mainReadingNumber's panel, this one is aligned to the top of its slot,
            // matching the top-aligned 160-size text style that follows.
            style = NewStyle(OfClass(typeof(StackPanel), "mainMinimalReadingNumber"));
            style.Setters.Add(Set(StackPanel.OrientationProperty, Orientation.Horizontal));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center));
            style.Setters.Add(Set(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Top));
            style.Setters.Add(Set(Layoutable.MarginProperty, new Thickness(0d, 0d, 0d, 0d)));
            AddStyle(styles, style);

            // The largest text size in the sheet, 160, top-aligned like its panel.
            style = NewStyle(context, OfClass(typeof(TextBlock), "mainMinimalReadingNumber"));
            style.Setters.Add(Set(TextBlock.FontSizeProperty, 160d));
            style.Setters.Add(SetBrush(context, TextBlock.ForegroundProperty, "#FFFFFF"));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center));
            style.Setters.Add(Set(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Top));
            style.Setters.Add(SetFont(context, TextBlock.FontFamilyProperty, QuartzFont));
            AddStyle(context, styles, style);

            // The same 75 size as mainReadingNumberSmall, but in the color #6B46C1 instead of
            // white. It has 15 units of space on the left and 20 on the right, so whatever stands
            // beside it is kept apart from it.
            style = NewStyle(context, OfClass(typeof(TextBlock), "mainMinimalReadingNumberSmall"));
            style.Setters.Add(Set(TextBlock.FontSizeProperty, 75d));
            style.Setters.Add(SetBrush(context, TextBlock.ForegroundProperty, "#6B46C1"));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center));
            style.Setters.Add(Set(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
            style.Setters.Add(SetFont(context, TextBlock.FontFamilyProperty, QuartzFont));
            style.Setters.Add(Set(Layoutable.MarginProperty, new Thickness(15d, 0d, 20d, 0d)));
            AddStyle(context, styles, style);

            // Right-aligned 22-size white text, the counterpart of the left-aligned
            // mainReadingDetailTextLeft style further down.
            style = NewStyle(context, OfClass(typeof(TextBlock), "mainReadingDetailTextRight"));
            style.Setters.Add(Set(TextBlock.FontSizeProperty, 22d));
            style.Setters.Add(SetBrush(context, TextBlock.ForegroundProperty, "#FFFFFF"));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Right));
            AddStyle(context, styles, style);

            // No font size is set, so this TextBlock keeps whatever size it inherits or gets from
            // another matching class. Only the color, weight and centering come from here.
            style = NewStyle(context, OfClass(typeof(TextBlock), "DimWeight"));
            style.Setters.Add(SetBrush(context, TextBlock.ForegroundProperty, "#E6B42B"));
            style.Setters.Add(Set(TextBlock.FontWeightProperty, FontWeight.Bold));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center));
            AddStyle(context, styles, style);

            // Left-aligned bold 16-size text in #D9D9D9, the lighter grey used by several other
            // text styles in this sheet.
            style = NewStyle(context, OfClass(typeof(TextBlock), "mainReadingDetailTextLeft"));
            style.Setters.Add(Set(TextBlock.FontSizeProperty, 16d));
            style.Setters.Add(SetBrush(context, TextBlock.ForegroundProperty, "#D9D9D9"));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Left));
            style.Setters.Add(Set(TextBlock.FontWeightProperty, FontWeight.Bold));
            AddStyle(context, styles, style);

            // White rounded box with fixed outer size. Border thickness and padding both take
            // space from the 220 by 220 outer size: 220 − 2×2 − 2×10 = 196 units are left for the
            // child on each axis. The border brush is transparent, so the 2-unit border takes
            // space without showing.
            style = NewStyle(context, OfClass(typeof(Border), "QrBox"));
            style.Setters.Add(Set(Border.BorderThicknessProperty, new Thickness(2d, 2d, 2d, 2d)));
            style.Setters.Add(SetBrush(context, Border.BorderBrushProperty, "Transparent"));
            style.Setters.Add(Set(Decorator.PaddingProperty, new Thickness(10d, 10d, 10d, 10d)));
            style.Setters.Add(SetBrush(context, Border.BackgroundProperty, "#FFFFFF"));
            style.Setters.Add(Set(Border.CornerRadiusProperty, new CornerRadius(10d, 10d, 10d, 10d)));
            style.Setters.Add(Set(Layoutable.WidthProperty, 220d));
            style.Setters.Add(Set(Layoutable.HeightProperty, 220d));
            AddStyle(context, styles, style);

            // A StackPanel with the same QrBox class gets a separate style because the type is
            // part of the selector. At 180 by 180 it fits inside the 196 by 196 area that the
            // QrBox border leaves for its child.
            style = NewStyle(context, OfClass(typeof(StackPanel), "QrBox"));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center));
            style.Setters.Add(Set(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
            style.Setters.Add(Set(Layoutable.WidthProperty, 180d));
            style.Setters.Add(Set(Layoutable.HeightProperty, 180d));
            style.Setters.Add(SetBrush(context, Panel.BackgroundProperty, "#FFFFFF"));
            AddStyle(context, styles, style);

            // White 16-size text centered in its slot, for the QrBoxUrl class.
            style = NewStyle(context, OfClass(typeof(TextBlock), "QrBoxUrl"));
            style.Setters.Add(Set(TextBlock.FontSizeProperty, 16d));
            style.Setters.Add(SetBrush(context, TextBlock.ForegroundProperty, "#FFFFFF"));
            style.Setters.Add(Set(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center));
            style.Setters.Add(Set(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
            AddStyle(context, styles, style);

            // The LogContainer class has three styles, one each for Border, StackPanel and
            // ScrollViewer. Each control type gets only the setters listed under its own type.
            // This one removes the border's thickness and rounding.
            style = NewStyle(OfClass(typeof(Border), "LogContainer"));
            style.Setters.Add(Set(Border.BorderThicknessProperty, new Thickness(0d, 0d, 0d, 0d)));
            style.Setters.Add(Set(Border.CornerRadiusProperty, new CornerRadius(0d, 0d, 0d, 0d)));
            AddStyle(styles, style);

            // Vertical StackPanel for LogContainer, so its children are laid out top to bottom and
            // the panel is centered in its slot.
            style = NewStyle(OfClass(typeof(StackPanel), "LogContainer"));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center));
            style.Setters.Add(Set(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
            style.Setters.Add(Set(StackPanel.OrientationProperty, Orientation.Vertical));
            AddStyle(styles, style);

            // A fixed width of 1010 keeps the scroll viewer 14 units narrower than the 1024-wide
            // master panels styled further down, and it is centered in its slot.
            style = NewStyle(OfClass(typeof(ScrollViewer), "LogContainer"));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center));
            style.Setters.Add(Set(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
            style.Setters.Add(Set(Layoutable.WidthProperty, 1010d));
            AddStyle(styles, style);

            // Each line is a horizontal panel with a fixed height of 32. Text taller than that at
            // the 18 size used by the LogLineTime and LogLineText styles would be clipped by the
            // fixed height.
            style = NewStyle(OfClass(typeof(StackPanel), "LogLine"));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Left));
            style.Setters.Add(Set(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
            style.Setters.Add(Set(StackPanel.OrientationProperty, Orientation.Horizontal));
            style.Setters.Add(Set(Layoutable.HeightProperty, 32d));
            AddStyle(styles, style);

            // The 10-unit right margin separates the bold time text from the LogLineText text laid
            // out beside it in a horizontal LogLine panel.
            style = NewStyle(context, OfClass(typeof(TextBlock), "LogLineTime"));
            style.Setters.Add(Set(TextBlock.FontSizeProperty, 18d));
            style.Setters.Add(Set(Layoutable.MarginProperty, new Thickness(0d, 0d, 10d, 0d)));
            style.Setters.Add(Set(TextBlock.FontWeightProperty, FontWeight.Bold));
            style.Setters.Add(SetBrush(context, TextBlock.ForegroundProperty, "#FFFFFF"));
            AddStyle(context, styles, style);

            // Log message text uses the font from GilroyFont, while the time text beside it keeps
            // its default family.
            style = NewStyle(context, OfClass(typeof(TextBlock), "LogLineText"));
            style.Setters.Add(Set(TextBlock.FontSizeProperty, 18d));
            style.Setters.Add(SetBrush(context, TextBlock.ForegroundProperty, "#FFFFFF"));
            style.Setters.Add(SetFont(context, TextBlock.FontFamilyProperty, GilroyFont));
            AddStyle(context, styles, style);

            // Fixed 1024 by 64 bar in #36184D. footerMaster and the Error panel use the same width
            // and height.
            style = NewStyle(context, OfClass(typeof(StackPanel), "headerMaster"));
            style.Setters.Add(Set(Layoutable.WidthProperty, 1024d));
            style.Setters.Add(Set(Layoutable.HeightProperty, 64d));
            style.Setters.Add(SetBrush(context, Panel.BackgroundProperty, "#36184D"));
            style.Setters.Add(Set(StackPanel.OrientationProperty, Orientation.Vertical));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center));
            style.Setters.Add(Set(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
            style.Setters.Add(Set(Layoutable.MarginProperty, new Thickness(0d, 0d, 0d, 0d)));
            AddStyle(context, styles, style);

            // Horizontal panel with 5 units of space on the left and right, so neighbouring
            // containers stay 10 units apart.
            style = NewStyle(OfClass(typeof(StackPanel), "teamNameContainer"));
            style.Setters.Add(Set(StackPanel.OrientationProperty, Orientation.Horizontal));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center));
            style.Setters.Add(Set(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
            style.Setters.Add(Set(Layoutable.MarginProperty, new Thickness(5d, 0d, 5d, 0d)));
            AddStyle(styles, style);

            // The border brush is the same #6B46C1 as the background, so the 2-unit border blends
            // into the fill while still adding 2 units to each side of the element's size.
            style = NewStyle(context, OfClass(typeof(Border), "teamNameContainer"));
            style.Setters.Add(SetBrush(context, Border.BackgroundProperty, "#6B46C1"));
            style.Setters.Add(Set(Border.CornerRadiusProperty, new CornerRadius(2d, 2d, 2d, 2d)));
            style.Setters.Add(Set(Border.BorderThicknessProperty, new Thickness(2d, 2d, 2d, 2d)));
            style.Setters.Add(SetBrush(context, Border.BorderBrushProperty, "#6B46C1"));
            AddStyle(context, styles, style);

            // Horizontal header row with the same #36184D background as headerMaster, so the row
            // blends into the bar behind it.
            style = NewStyle(context, OfClass(typeof(StackPanel), "header"));
            style.Setters.Add(Set(StackPanel.OrientationProperty, Orientation.Horizontal));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center));
            style.Setters.Add(Set(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
            style.Setters.Add(Set(Layoutable.MarginProperty, new Thickness(0d, 0d, 0d, 0d)));
            style.Setters.Add(SetBrush(context, Panel.BackgroundProperty, "#36184D"));
            AddStyle(context, styles, style);

            // No brush setter, so this block uses the overloads without the context. It only
            // zeroes the margin and centers the text block.
            style = NewStyle(OfClass(typeof(TextBlock), "textMarginHeader"));
            style.Setters.Add(Set(Layoutable.MarginProperty, new Thickness(0d, 0d, 0d, 0d)));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center));
            style.Setters.Add(Set(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
            AddStyle(styles, style);

            // TextAlignment centers the lines inside the text block's own width, which is
            // different from aligning the whole block within its slot.
            style = NewStyle(context, OfClass(typeof(TextBlock), "header"));
            style.Setters.Add(Set(TextBlock.FontSizeProperty, 20d));
            style.Setters.Add(SetBrush(context, TextBlock.ForegroundProperty, "#D9D9D9"));
            style.Setters.Add(Set(TextBlock.TextAlignmentProperty, TextAlignment.Center));
            AddStyle(context, styles, style);

            style = NewStyle(context, OfClass(typeof(TextBlock), "headerBold"));
            style.Setters.Add(Set(TextBlock.FontSizeProperty, 20d));
            style.Setters.Add(SetBrush(context, TextBlock.ForegroundProperty, "#D9D9D9"));
            style.Setters.Add(Set(TextBlock.TextAlignmentProperty, TextAlignment.Center));
            style.Setters.Add(Set(TextBlock.FontWeightProperty, FontWeight.Bold));
            AddStyle(context, styles, style);

            // Fixed 40 by 40 image. Stretch.Uniform scales the source to fit inside that square
            // while keeping its aspect ratio, so a non-square image leaves blank space on one
            // side.
            style = NewStyle(OfClass(typeof(Image), "header"));
            style.Setters.Add(Set(Layoutable.MarginProperty, new Thickness(0d, 0d, 0d, 0d)));
            style.Setters.Add(Set(Layoutable.WidthProperty, 40d));
            style.Setters.Add(Set(Layoutable.HeightProperty, 40d));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center));
            style.Setters.Add(Set(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
            style.Setters.Add(Set(Image.StretchProperty, Stretch.Uniform));
            AddStyle(styles, style);

            // A 64 by 64 button with 6 units of padding leaves 64 − 2×6 = 52 units for content,
            // which holds the 40 by 40 header image.
            style = NewStyle(context, OfClass(typeof(Button), "header"));
            style.Setters.Add(Set(Layoutable.MarginProperty, new Thickness(0d, 0d, 0d, 0d)));
            style.Setters.Add(Set(Layoutable.WidthProperty, 64d));
            style.Setters.Add(Set(Layoutable.HeightProperty, 64d));
            style.Setters.Add(Set(TemplatedControl.BorderThicknessProperty, new Thickness(0d, 0d, 0d, 0d)));
            style.Setters.Add(SetBrush(context, TemplatedControl.BackgroundProperty, "Transparent"));
            style.Setters.Add(Set(TemplatedControl.PaddingProperty, new Thickness(6d, 6d, 6d, 6d)));
            AddStyle(context, styles, style);

            // Selectors.Template steps into the button's control template, so the corner radius
            // goes on the ContentPresenter inside the template rather than on the button itself.
            style = NewStyle(TemplatePresenter(OfClass(typeof(Button), "header")));
            style.Setters.Add(Set(ContentPresenter.CornerRadiusProperty, new CornerRadius(0d, 0d, 0d, 0d)));
            AddStyle(styles, style);

            // The hover rule also targets the template's ContentPresenter, and the button must be
            // hovered and carry the header class. While hovered, the presenter's background
            // becomes #36184D.
            style = NewStyle(context, TemplatePresenter(OfPointerOverClass(typeof(Button), "header")));
            style.Setters.Add(SetBrush(context, ContentPresenter.BackgroundProperty, "#36184D"));
            AddStyle(context, styles, style);

            // Vertical master panel in #1B0C26 with no fixed size, unlike the header and footer
            // masters.
            style = NewStyle(context, OfClass(typeof(StackPanel), "mainMaster"));
            style.Setters.Add(SetBrush(context, Panel.BackgroundProperty, "#1B0C26"));
            style.Setters.Add(Set(StackPanel.OrientationProperty, Orientation.Vertical));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center));
            style.Setters.Add(Set(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
            style.Setters.Add(Set(Layoutable.MarginProperty, new Thickness(0d, 0d, 0d, 0d)));
            AddStyle(context, styles, style);

            // A fixed 1024 by 472 panel with a white background, the only master panel here that
            // is not dark.
            style = NewStyle(context, OfClass(typeof(StackPanel), "mainMinimalMaster"));
            style.Setters.Add(Set(Layoutable.WidthProperty, 1024d));
            style.Setters.Add(Set(Layoutable.HeightProperty, 472d));
            style.Setters.Add(SetBrush(context, Panel.BackgroundProperty, "#ffffff"));
            style.Setters.Add(Set(StackPanel.OrientationProperty, Orientation.Vertical));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center));
            style.Setters.Add(Set(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
            style.Setters.Add(Set(Layoutable.MarginProperty, new Thickness(0d, 0d, 0d, 0d)));
            AddStyle(context, styles, style);

            // Vertical panel centered in its slot with a zero margin. It uses the overloads
            // without the context because it sets no brush.
            style = NewStyle(OfClass(typeof(StackPanel), "main"));
            style.Setters.Add(Set(StackPanel.OrientationProperty, Orientation.Vertical));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center));
            style.Setters.Add(Set(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
            style.Setters.Add(Set(Layoutable.MarginProperty, new Thickness(0d, 0d, 0d, 0d)));
            AddStyle(styles, style);

            // These three classes set only a panel background. If one StackPanel had more than one
            // of them, the class added later in this sheet would win, so weightNormal's #241033
            // would override weightDark's #1B0C26.
            style = NewStyle(context, OfClass(typeof(StackPanel), "cubeBox"));
            style.Setters.Add(SetBrush(context, Panel.BackgroundProperty, "#7C57BA"));
            AddStyle(context, styles, style);

            style = NewStyle(context, OfClass(typeof(StackPanel), "weightDark"));
            style.Setters.Add(SetBrush(context, Panel.BackgroundProperty, "#1B0C26"));
            AddStyle(context, styles, style);

            style = NewStyle(context, OfClass(typeof(StackPanel), "weightNormal"));
            style.Setters.Add(SetBrush(context, Panel.BackgroundProperty, "#241033"));
            AddStyle(context, styles, style);

            // Horizontal panels centered in their slot. mainMinimal has an identical copy of these
            // setters just below.
            style = NewStyle(OfClass(typeof(StackPanel), "mainHorizontal"));
            style.Setters.Add(Set(StackPanel.OrientationProperty, Orientation.Horizontal));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center));
            style.Setters.Add(Set(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
            style.Setters.Add(Set(Layoutable.MarginProperty, new Thickness(0d, 0d, 0d, 0d)));
            AddStyle(styles, style);

            style = NewStyle(OfClass(typeof(StackPanel), "mainMinimal"));
            style.Setters.Add(Set(StackPanel.OrientationProperty, Orientation.Horizontal));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center));
            style.Setters.Add(Set(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
            style.Setters.Add(Set(Layoutable.MarginProperty, new Thickness(0d, 0d, 0d, 0d)));
            AddStyle(styles, style);

            // The TextBlock and StackPanel styles for the class main are kept apart by type, so
            // text with this class gets only the size and color.
            style = NewStyle(context, OfClass(typeof(TextBlock), "main"));
            style.Setters.Add(Set(TextBlock.FontSizeProperty, 16d));
            style.Setters.Add(SetBrush(context, TextBlock.ForegroundProperty, "#D9D9D9"));
            AddStyle(context, styles, style);

            // Same size and color as the main text style, under a separate class name.
            style = NewStyle(context, OfClass(typeof(TextBlock), "mainButtonText"));
            style.Setters.Add(Set(TextBlock.FontSizeProperty, 16d));
            style.Setters.Add(SetBrush(context, TextBlock.ForegroundProperty, "#D9D9D9"));
            AddStyle(context, styles, style);

            // White 18-size text with a zero margin. A CheckBox with the same class gets the same
            // values further down through the TemplatedControl properties.
            style = NewStyle(context, OfClass(typeof(TextBlock), "mainHeaderText"));
            style.Setters.Add(Set(TextBlock.FontSizeProperty, 18d));
            style.Setters.Add(SetBrush(context, TextBlock.ForegroundProperty, "#FFFFFF"));
            style.Setters.Add(Set(Layoutable.MarginProperty, new Thickness(0d, 0d, 0d, 0d)));
            AddStyle(context, styles, style);

            // Same size, color and margin as mainHeaderText, plus the font from GilroyFont.
            style = NewStyle(context, OfClass(typeof(TextBlock), "radioButtonText"));
            style.Setters.Add(Set(TextBlock.FontSizeProperty, 18d));
            style.Setters.Add(SetBrush(context, TextBlock.ForegroundProperty, "#FFFFFF"));
            style.Setters.Add(Set(Layoutable.MarginProperty, new Thickness(0d, 0d, 0d, 0d)));
            style.Setters.Add(SetFont(context, TextBlock.FontFamilyProperty, GilroyFont));
            AddStyle(context, styles, style);

            // CheckBox is a templated control, so font size and foreground are set through the
            // TemplatedControl properties instead of the TextBlock ones. The template then decides
            // how that text is drawn.
            style = NewStyle(context, OfClass(typeof(CheckBox), "mainHeaderText"));
            style.Setters.Add(Set(TemplatedControl.FontSizeProperty, 18d));
            style.Setters.Add(SetBrush(context, TemplatedControl.ForegroundProperty, "#FFFFFF"));
            style.Setters.Add(Set(Layoutable.MarginProperty, new Thickness(0d, 0d, 0d, 0d)));
            AddStyle(context, styles, style);

            // A fixed 363 by 405 box with uniform stretch: the image is scaled to fit the box
            // without distortion and centered in its slot.
            style = NewStyle(OfClass(typeof(Image), "dScale"));
            style.Setters.Add(Set(Layoutable.WidthProperty, 363d));
            style.Setters.Add(Set(Layoutable.HeightProperty, 405d));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center));
            style.Setters.Add(Set(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
            style.Setters.Add(Set(Image.StretchProperty, Stretch.Uniform));
            AddStyle(styles, style);

            // A 20 by 20 icon with 10 units of space on its right to separate it from what comes
            // after it in a row.
            style = NewStyle(OfClass(typeof(Image), "mainHeaderIcon"));
            style.Setters.Add(Set(Layoutable.WidthProperty, 20d));
            style.Setters.Add(Set(Layoutable.HeightProperty, 20d));
            style.Setters.Add(Set(Layoutable.MarginProperty, new Thickness(0d, 0d, 10d, 0d)));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center));
            style.Setters.Add(Set(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
            style.Setters.Add(Set(Image.StretchProperty, Stretch.Uniform));
            AddStyle(styles, style);

            // A 30 by 30 uniformly scaled image for the button class, centered both ways.
            style = NewStyle(OfClass(typeof(Image), "button"));
            style.Setters.Add(Set(Layoutable.WidthProperty, 30d));
            style.Setters.Add(Set(Layoutable.HeightProperty, 30d));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center));
            style.Setters.Add(Set(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
            style.Setters.Add(Set(Image.StretchProperty, Stretch.Uniform));
            AddStyle(styles, style);

            // Horizontal panel centered both ways for the mainHeaderDimensionsTextStack class;
            // versionMachine below has the same setters.
            style = NewStyle(OfClass(typeof(StackPanel), "mainHeaderDimensionsTextStack"));
            style.Setters.Add(Set(StackPanel.OrientationProperty, Orientation.Horizontal));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center));
            style.Setters.Add(Set(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
            AddStyle(styles, style);

            style = NewStyle(OfClass(typeof(StackPanel), "versionMachine"));
            style.Setters.Add(Set(StackPanel.OrientationProperty, Orientation.Horizontal));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center));
            style.Setters.Add(Set(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
            AddStyle(styles, style);

            // White 16-size text centered both ways in its slot.
            style = NewStyle(context, OfClass(typeof(TextBlock), "mainHeaderDimensionsText"));
            style.Setters.Add(Set(TextBlock.FontSizeProperty, 16d));
            style.Setters.Add(SetBrush(context, TextBlock.ForegroundProperty, "#FFFFFF"));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center));
            style.Setters.Add(Set(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
            AddStyle(context, styles, style);

            // Button for the main class, fixed at 340 by 64 with no border and no margin.
            style = NewStyle(context, OfClass(typeof(Button), "main"));
            style.Setters.Add(Set(Layoutable.MarginProperty, new Thickness(0d, 0d, 0d, 0d)));
            style.Setters.Add(Set(TemplatedControl.BorderThicknessProperty, new Thickness(0d, 0d, 0d, 0d)));
            style.Setters.Add(SetBrush(context, TemplatedControl.BackgroundProperty, "Transparent"));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch));
            style.Setters.Add(Set(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Stretch));
            style.Setters.Add(SetBrush(context, TemplatedControl.BackgroundProperty, "#FFFFFF"));
            style.Setters.Add(Set(Layoutable.WidthProperty, 340d));
            style.Setters.Add(Set(Layoutable.HeightProperty, 64d));
            AddStyle(context, styles, style);

            // The zero corner radius goes on the ContentPresenter in the button's template, so the
            // drawn background has square corners.
            style = NewStyle(TemplatePresenter(OfClass(typeof(Button), "main")));
            style.Setters.Add(Set(ContentPresenter.CornerRadiusProperty, new CornerRadius(0d, 0d, 0d, 0d)));
            AddStyle(styles, style);

            // While a main button is hovered, its template presenter's background changes to
            // #D9D9D9.
            style = NewStyle(context, TemplatePresenter(OfPointerOverClass(typeof(Button), "main")));
            style.Setters.Add(SetBrush(context, ContentPresenter.BackgroundProperty, "#D9D9D9"));
            AddStyle(context, styles, style);

            // Bottom bar with the same 1024 by 64 size and #36184D color as headerMaster.
            style = NewStyle(context, OfClass(typeof(StackPanel), "footerMaster"));
            style.Setters.Add(Set(Layoutable.WidthProperty, 1024d));
            style.Setters.Add(Set(Layoutable.HeightProperty, 64d));
            style.Setters.Add(SetBrush(context, Panel.BackgroundProperty, "#36184D"));
            style.Setters.Add(Set(StackPanel.OrientationProperty, Orientation.Vertical));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center));
            style.Setters.Add(Set(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
            style.Setters.Add(Set(Layoutable.MarginProperty, new Thickness(0d, 0d, 0d, 0d)));
            AddStyle(context, styles, style);

            // Horizontal footer row centered both ways in its slot.
            style = NewStyle(OfClass(typeof(StackPanel), "footer"));
            style.Setters.Add(Set(StackPanel.OrientationProperty, Orientation.Horizontal));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center));
            style.Setters.Add(Set(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
            style.Setters.Add(Set(Layoutable.MarginProperty, new Thickness(0d, 0d, 0d, 0d)));
            AddStyle(styles, style);

            // Footer text at size 20 in #D9D9D9; footerButtonText below adds bold weight and a
            // zero margin.
            style = NewStyle(context, OfClass(typeof(TextBlock), "footer"));
            style.Setters.Add(Set(TextBlock.FontSizeProperty, 20d));
            style.Setters.Add(SetBrush(context, TextBlock.ForegroundProperty, "#D9D9D9"));
            AddStyle(context, styles, style);

            style = NewStyle(context, OfClass(typeof(TextBlock), "footerButtonText"));
            style.Setters.Add(Set(TextBlock.FontSizeProperty, 20d));
            style.Setters.Add(SetBrush(context, TextBlock.ForegroundProperty, "#D9D9D9"));
            style.Setters.Add(Set(TextBlock.FontWeightProperty, FontWeight.Bold));
            style.Setters.Add(Set(Layoutable.MarginProperty, new Thickness(0d, 0d, 0d, 0d)));
            AddStyle(context, styles, style);

            // A 25 by 25 icon with a 10-unit gap on its right, the footer's counterpart of
            // mainHeaderIcon.
            style = NewStyle(OfClass(typeof(Image), "footerIcon"));
            style.Setters.Add(Set(Layoutable.WidthProperty, 25d));
            style.Setters.Add(Set(Layoutable.HeightProperty, 25d));
            style.Setters.Add(Set(Layoutable.MarginProperty, new Thickness(0d, 0d, 10d, 0d)));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center));
            style.Setters.Add(Set(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
            style.Setters.Add(Set(Image.StretchProperty, Stretch.Uniform));
            AddStyle(styles, style);

            // Button for the footer class, fixed at 385 by 64 with no border and no margin.
            style = NewStyle(context, OfClass(typeof(Button), "footer"));
            style.Setters.Add(Set(Layoutable.MarginProperty, new Thickness(0d, 0d, 0d, 0d)));
            style.Setters.Add(Set(TemplatedControl.BorderThicknessProperty, new Thickness(0d, 0d, 0d, 0d)));
            style.Setters.Add(SetBrush(context, TemplatedControl.BackgroundProperty, "Transparent"));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch));
            style.Setters.Add(Set(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Stretch));
            style.Setters.Add(SetBrush(context, TemplatedControl.BackgroundProperty, "#36184D"));
            style.Setters.Add(Set(Layoutable.WidthProperty, 385d));
            style.Setters.Add(Set(Layoutable.HeightProperty, 64d));
            AddStyle(context, styles, style);

            // Square corners on the footer button's template presenter.
            style = NewStyle(TemplatePresenter(OfClass(typeof(Button), "footer")));
            style.Setters.Add(Set(ContentPresenter.CornerRadiusProperty, new CornerRadius(0d, 0d, 0d, 0d)));
            AddStyle(styles, style);

            // While hovered, the footer button's presenter background changes to the darker
            // #1B0C26.
            style = NewStyle(context, TemplatePresenter(OfPointerOverClass(typeof(Button), "footer")));
            style.Setters.Add(SetBrush(context, ContentPresenter.BackgroundProperty, "#1B0C26"));
            AddStyle(context, styles, style);

            // Button for the PurpleButton class, fixed at 256 by 64.
            style = NewStyle(context, OfClass(typeof(Button), "PurpleButton"));
            style.Setters.Add(Set(Layoutable.MarginProperty, new Thickness(0d, 0d, 0d, 0d)));
            style.Setters.Add(Set(TemplatedControl.BorderThicknessProperty, new Thickness(0d, 0d, 0d, 0d)));
            style.Setters.Add(SetBrush(context, TemplatedControl.BackgroundProperty, "Transparent"));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch));
            style.Setters.Add(Set(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Stretch));
            style.Setters.Add(SetBrush(context, TemplatedControl.BackgroundProperty, "#654798"));
            style.Setters.Add(Set(Layoutable.WidthProperty, 256d));
            style.Setters.Add(Set(Layoutable.HeightProperty, 64d));
            AddStyle(context, styles, style);

            // A corner radius of 4 on each corner of the template presenter gives these buttons
            // slightly rounded corners, unlike the square main, header and footer buttons.
            style = NewStyle(TemplatePresenter(OfClass(typeof(Button), "PurpleButton")));
            style.Setters.Add(Set(ContentPresenter.CornerRadiusProperty, new CornerRadius(4d, 4d, 4d, 4d)));
            AddStyle(styles, style);

            // While hovered, the PurpleButton presenter's background changes to #68338C, the same
            // color as the hovered combo box item text.
            style = NewStyle(context, TemplatePresenter(OfPointerOverClass(typeof(Button), "PurpleButton")));
            style.Setters.Add(SetBrush(context, ContentPresenter.BackgroundProperty, "#68338C"));
            AddStyle(context, styles, style);

            // Button for the GrayButton class, fixed at a smaller 160 by 40.
            style = NewStyle(context, OfClass(typeof(Button), "GrayButton"));
            style.Setters.Add(Set(TemplatedControl.BorderThicknessProperty, new Thickness(0d, 0d, 0d, 0d)));
            style.Setters.Add(SetBrush(context, TemplatedControl.BackgroundProperty, "Transparent"));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch));
            style.Setters.Add(Set(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Stretch));
            style.Setters.Add(SetBrush(context, TemplatedControl.BackgroundProperty, "#707070"));
            style.Setters.Add(Set(Layoutable.WidthProperty, 160d));
            style.Setters.Add(Set(Layoutable.HeightProperty, 40d));
            AddStyle(context, styles, style);

            // GrayButton's template presenter gets the same 4-unit rounding as PurpleButton.
            style = NewStyle(TemplatePresenter(OfClass(typeof(Button), "GrayButton")));
            style.Setters.Add(Set(ContentPresenter.CornerRadiusProperty, new CornerRadius(4d, 4d, 4d, 4d)));
            AddStyle(styles, style);

            // While hovered, the GrayButton presenter's background changes to the lighter grey
            // #8A8A8A.
            style = NewStyle(context, TemplatePresenter(OfPointerOverClass(typeof(Button), "GrayButton")));
            style.Setters.Add(SetBrush(context, ContentPresenter.BackgroundProperty, "#8A8A8A"));
            AddStyle(context, styles, style);

            // Bold white 30-size text centered both ways, for the HeadLine class.
            style = NewStyle(context, OfClass(typeof(TextBlock), "HeadLine"));
            style.Setters.Add(Set(TextBlock.FontSizeProperty, 30d));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center));
            style.Setters.Add(Set(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
            style.Setters.Add(Set(TextBlock.FontWeightProperty, FontWeight.Bold));
            style.Setters.Add(SetBrush(context, TextBlock.ForegroundProperty, "#FFFFFF"));
            AddStyle(context, styles, style);

            // SubHeadline sets no vertical alignment, so only its horizontal position is fixed
            // here.
            style = NewStyle(context, OfClass(typeof(TextBlock), "SubHeadline"));
            style.Setters.Add(Set(TextBlock.FontSizeProperty, 18d));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center));
            style.Setters.Add(SetBrush(context, TextBlock.ForegroundProperty, "#FFFFFF"));
            AddStyle(context, styles, style);

            // The Error class is styled separately for TextBlock and for StackPanel, both in
            // #FF003D.
            style = NewStyle(context, OfClass(typeof(TextBlock), "Error"));
            style.Setters.Add(SetBrush(context, TextBlock.ForegroundProperty, "#FF003D"));
            style.Setters.Add(Set(TextBlock.FontWeightProperty, FontWeight.Bold));
            AddStyle(context, styles, style);

            // The Error panel is 1024 by 64, the same size as the header and footer masters.
            style = NewStyle(context, OfClass(typeof(StackPanel), "Error"));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch));
            style.Setters.Add(Set(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Stretch));
            style.Setters.Add(SetBrush(context, Panel.BackgroundProperty, "#FF003D"));
            style.Setters.Add(Set(Layoutable.WidthProperty, 1024d));
            style.Setters.Add(Set(Layoutable.HeightProperty, 64d));
            AddStyle(context, styles, style);

            // The 10-unit bottom margin keeps vertically stacked buttons of this class 10 units
            // apart.
            style = NewStyle(context, OfClass(typeof(Button), "DimRdioButtons"));
            style.Setters.Add(Set(TemplatedControl.BorderThicknessProperty, new Thickness(0d, 0d, 0d, 0d)));
            style.Setters.Add(SetBrush(context, TemplatedControl.BackgroundProperty, "Transparent"));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch));
            style.Setters.Add(Set(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Stretch));
            style.Setters.Add(SetBrush(context, TemplatedControl.BackgroundProperty, "#FFFFFF"));
            style.Setters.Add(Set(Layoutable.WidthProperty, 256d));
            style.Setters.Add(Set(Layoutable.HeightProperty, 64d));
            style.Setters.Add(Set(TemplatedControl.FontSizeProperty, 16d));
            style.Setters.Add(Set(Layoutable.MarginProperty, new Thickness(0d, 0d, 0d, 10d)));
            style.Setters.Add(SetBrush(context, TemplatedControl.ForegroundProperty, "#FFFFFF"));
            AddStyle(context, styles, style);

            // DimRdioButtons gets the same 4-unit presenter rounding as the purple and grey
            // buttons.
            style = NewStyle(TemplatePresenter(OfClass(typeof(Button), "DimRdioButtons")));
            style.Setters.Add(Set(ContentPresenter.CornerRadiusProperty, new CornerRadius(4d, 4d, 4d, 4d)));
            AddStyle(styles, style);

            // While hovered, the presenter's background changes to #8A8A8A.
            style = NewStyle(context, TemplatePresenter(OfPointerOverClass(typeof(Button), "DimRdioButtons")));
            style.Setters.Add(SetBrush(context, ContentPresenter.BackgroundProperty, "#8A8A8A"));
            AddStyle(context, styles, style);

            // Added after the DimRdioButtons style, so a button with both classes ends with the
            // #654798 background set here. Hover still shows #8A8A8A, because that rule sets the
            // template presenter's background, a different property on a different element.
            style = NewStyle(context, OfClass(typeof(Button), "Selected"));
            style.Setters.Add(SetBrush(context, TemplatedControl.BackgroundProperty, "#654798"));
            AddStyle(context, styles, style);

            // Width 1 with a filled background draws a one-unit vertical line whose height comes
            // from the border's slot.
            style = NewStyle(context, OfClass(typeof(Border), "DeviderLine"));
            style.Setters.Add(SetBrush(context, Border.BackgroundProperty, "#654798"));
            style.Setters.Add(Set(Layoutable.WidthProperty, 1d));
            AddStyle(context, styles, style);

            // Stretches to fill its slot both ways with the #1B0C26 background.
            style = NewStyle(context, OfClass(typeof(StackPanel), "modalMaster"));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch));
            style.Setters.Add(Set(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Stretch));
            style.Setters.Add(SetBrush(context, Panel.BackgroundProperty, "#1B0C26"));
            AddStyle(context, styles, style);

            // Stretches across its slot and is top-aligned, with 4 units of space on every side.
            style = NewStyle(OfClass(typeof(StackPanel), "radioButtonContainer"));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch));
            style.Setters.Add(Set(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Top));
            style.Setters.Add(Set(Layoutable.MarginProperty, new Thickness(4d, 4d, 4d, 4d)));
            AddStyle(styles, style);

            // Each RadioButton with this class has a fixed height of 60 and stretches to its
            // slot's width. Its brushes are set through the TemplatedControl properties, so how
            // they show depends on the radio button's template.
            style = NewStyle(context, OfClass(typeof(RadioButton), "radioButton"));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch));
            style.Setters.Add(Set(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Stretch));
            style.Setters.Add(Set(TemplatedControl.FontSizeProperty, 18d));
            style.Setters.Add(SetBrush(context, TemplatedControl.BackgroundProperty, "Transparent"));
            style.Setters.Add(SetBrush(context, TemplatedControl.ForegroundProperty, "#FFFFFF"));
            style.Setters.Add(SetBrush(context, TemplatedControl.BorderBrushProperty, "#FFF"));
            style.Setters.Add(Set(Layoutable.HeightProperty, 60d));
            AddStyle(context, styles, style);

            // The ListBox with the radioButton class loses its border and background and is
            // centered horizontally, while stretching vertically.
            style = NewStyle(context, OfClass(typeof(ListBox), "radioButton"));
            style.Setters.Add(Set(TemplatedControl.BorderThicknessProperty, new Thickness(0d, 0d, 0d, 0d)));
            style.Setters.Add(SetBrush(context, TemplatedControl.BackgroundProperty, "Transparent"));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center));
            style.Setters.Add(Set(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Stretch));
            AddStyle(context, styles, style);

            // Transparent background, so whatever is behind this centered panel shows through.
            style = NewStyle(context, OfClass(typeof(StackPanel), "SubscribersContainer"));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center));
            style.Setters.Add(Set(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
            style.Setters.Add(SetBrush(context, Panel.BackgroundProperty, "Transparent"));
            AddStyle(context, styles, style);

            // Horizontal row with 4 units of space on every side.
            style = NewStyle(OfClass(typeof(StackPanel), "SubscribersContainerLine"));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center));
            style.Setters.Add(Set(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
            style.Setters.Add(Set(StackPanel.OrientationProperty, Orientation.Horizontal));
            style.Setters.Add(Set(Layoutable.MarginProperty, new Thickness(4d, 4d, 4d, 4d)));
            AddStyle(styles, style);

            // The fixed height of 30 limits the 20-size text to one line's worth of height, plus a
            // 4-unit margin on every side.
            style = NewStyle(context, OfClass(typeof(TextBlock), "SubscribersContainerLargeText"));
            style.Setters.Add(Set(TextBlock.FontSizeProperty, 20d));
            style.Setters.Add(SetBrush(context, TextBlock.ForegroundProperty, "#FFFFFF"));
            style.Setters.Add(Set(Layoutable.MarginProperty, new Thickness(4d, 4d, 4d, 4d)));
            style.Setters.Add(Set(Layoutable.HeightProperty, 30d));
            style.Setters.Add(Set(TextBlock.FontWeightProperty, FontWeight.Normal));
            AddStyle(context, styles, style);

            // An Image with the SubscribersContainerLine class is a 30 by 30 uniformly scaled icon
            // with a 4-unit margin on every side.
            style = NewStyle(OfClass(typeof(Image), "SubscribersContainerLine"));
            style.Setters.Add(Set(Layoutable.MarginProperty, new Thickness(4d, 4d, 4d, 4d)));
            style.Setters.Add(Set(Layoutable.WidthProperty, 30d));
            style.Setters.Add(Set(Layoutable.HeightProperty, 30d));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center));
            style.Setters.Add(Set(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
            style.Setters.Add(Set(Image.StretchProperty, Stretch.Uniform));
            AddStyle(styles, style);

            // Same fixed 1010 width and centering as the LogContainer scroll viewer.
            style = NewStyle(OfClass(typeof(ScrollViewer), "SubscribersContainer"));
            style.Setters.Add(Set(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center));
            style.Setters.Add(Set(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
            style.Setters.Add(Set(Layoutable.WidthProperty, 1010d));
            AddStyle(styles, style);

            // Pops the collection pushed at the start of Build. This pop only removes that entry
            // if every push made by NewStyle and SetBrush above has already been popped by its
            // matching AddStyle or by SetBrush itself.
            context.PopParent();
            // The pattern match attaches the context's name scope only if the root object is a
            // StyledElement; otherwise nothing is attached.
            if ((object)resRoot is StyledElement element) {
                NameScope.SetNameScope(element, context.AvaloniaNameScope);
            }
            // Marks the name scope complete, so later name lookups against it see the finished set
            // of names.
            context.AvaloniaNameScope.Complete();
        }

        /// <summary>
        /// Builds a selector for an exact control type that also carries the given class. Because
        /// OfType is used rather than Is, subclasses of the type do not match. A class string
        /// beginning with a colon, such as :pointerover, becomes a pseudo-class condition.
        /// </summary>
        private static Selector OfClass(global::System.Type type, string className) {
            return Selectors.Class(Selectors.OfType(null, type), className);
        }

        /// <summary>
        /// Chains exact type, then :pointerover, then the class. An element matches only when it is
        /// of that type, currently under the pointer and carries the class, for example
        /// Button:pointerover.footer.
        /// </summary>
        private static Selector OfPointerOverClass(global::System.Type type, string className) {
            return Selectors.Class(Selectors.Class(Selectors.OfType(null, type), ":pointerover"), className);
        }

        /// <summary>
        /// Wraps an owner selector with Selectors.Template and then OfType ContentPresenter. The
        /// result matches ContentPresenter elements inside the owner's control template, not the
        /// owner or its logical children.
        /// </summary>
        private static Selector TemplatePresenter(Selector owner) {
            return Selectors.OfType(Selectors.Template(owner), typeof(ContentPresenter));
        }

        /// <summary>
        /// Creates a style without touching the context's parent stack. Pair it only with the
        /// AddStyle overload that takes no context, since the other overload pops the stack.
        /// </summary>
        private static Style NewStyle(Selector selector) {
            Style style = new Style();
            style.Selector = selector;
            return style;
        }

        /// <summary>
        /// Pushes the new style onto the context's parent stack before its setters are made, so
        /// BrushConverter runs while this style is the current parent. The matching AddStyle
        /// overload with the context pops it; mixing overloads would leave the stack unbalanced.
        /// </summary>
        private static Style NewStyle(global::XamlIlContext.Context<Styles> context, Selector selector) {
            Style style = new Style();
            context.PushParent(style);
            style.Selector = selector;
            return style;
        }

        /// <summary>
        /// Appends the style to the end of the collection. Appending order is what gives later
        /// styles priority over earlier ones for the same property.
        /// </summary>
        private static void AddStyle(Styles styles, Style style) {
            styles.Add(style);
        }

        /// <summary>
        /// Pops the style pushed by the context overload of NewStyle before appending it. The pop
        /// must happen here, or the next style would be pushed on top of this one.
        /// </summary>
        private static void AddStyle(global::XamlIlContext.Context<Styles> context, Styles styles, Style style) {
            context.PopParent();
            styles.Add(style);
        }

        /// <summary>
        /// Stores the property and boxed value as given, with no conversion. The value's runtime
        /// type must already suit the property, which is why the callers use double literals and
        /// Thickness, CornerRadius and enum values.
        /// </summary>
        private static Setter Set(AvaloniaProperty property, object value) {
            Setter setter = new Setter();
            setter.Property = property;
            setter.Value = value;
            return setter;
        }

        /// <summary>
        /// Wraps the conversion in a push and pop of the setter, so the stack has the setter on top
        /// while BrushConverter runs and is back to the enclosing style before it returns. It works
        /// for named colors such as Transparent as well as hex strings.
        /// </summary>
        private static Setter SetBrush(global::XamlIlContext.Context<Styles> context, AvaloniaProperty property, string brush) {
            Setter setter = new Setter();
            context.PushParent(setter);
            setter.Property = property;
            // The context is passed as the type descriptor context so the converter can reach the
            // context's services. The invariant culture keeps parsing independent of the machine's
            // locale. The result is cast to IBrush, so a converter result that is not a brush
            // would throw an InvalidCastException here.
            setter.Value = (IBrush)new BrushConverter().ConvertFrom((global::System.ComponentModel.ITypeDescriptorContext)context, global::System.Globalization.CultureInfo.InvariantCulture, brush);
            context.PopParent();
            return setter;
        }

        /// <summary>
        /// Takes the base URI from the context, seen as an IUriContext, which is the style sheet
        /// address given to the context in Build. That URI and the source string go to the
        /// FontFamily constructor. Unlike SetBrush, it neither pushes nor pops the parent stack.
        /// </summary>
        private static Setter SetFont(global::XamlIlContext.Context<Styles> context, AvaloniaProperty property, string source) {
            return Set(property, new FontFamily(((global::Avalonia.Markup.Xaml.IUriContext)(object)context).BaseUri, source));
        }
    }
}
