/*
 * Builds a light theme of Avalonia styles in code and appends them to a Styles collection that the
 * caller supplies. The one entry method, aqn, makes every style through CreateStyle, which pairs a
 * selector lambda with property setters built by SetValue, so each block below is one selector
 * followed by its values. Each style matches one control type plus a style class. Several class
 * names, such as mainReadingNumber, QrBox, LogContainer, header, main and footer, are reused on
 * different control types. This lets a panel and the controls inside it share one class name.
 * Several widths are fixed at 1024, and the header, footer and error bars are 60 high.
 */
namespace CompiledAvaloniaXaml
{
	using System;
	using global::Avalonia;
	using global::Avalonia.Controls;
	using global::Avalonia.Controls.Presenters;
	using global::Avalonia.Controls.Primitives;
	using global::Avalonia.Layout;
	using global::Avalonia.Media;
	using global::Avalonia.Styling;

	internal partial class hm
	{
		/// <summary>
		/// Appends every style below to styles in the order written. Any entries styles already
		/// holds are kept, and each call adds a complete new set without checking for earlier ones.
		/// The order matters: when two matching styles set the same property on one control, the
		/// one added later takes effect. That is how the Selected button style near the end can
		/// override the Background that earlier button classes set.
		/// </summary>
		public static void aqn(IServiceProvider serviceProvider, Styles styles)
		{
			// Base URI for the font lookups below. Each new FontFamily(baseUri, "QuartzEF")
			// resolves the family name against this avares URI, the scheme Avalonia uses for
			// resources embedded in an assembly. That single Uri instance is shared by every one
			// of those FontFamily objects.
			var baseUri = new Uri("avares://Evrelin.Scale.Avalonia/Styles/BaseLight.xaml");

			// Left detail column. Thickness takes left, top, right and bottom, so new
			// Thickness(20, 0, 0, 0) keeps the panel 20 pixels in from its left edge.
			// mainReadingDetailTextBoxRight mirrors this further down with 20 on the right.
			styles.Add(CreateStyle(x => x.OfType<StackPanel>().Class("mainReadingDetailTextBoxLeft"),
				SetValue(StackPanel.OrientationProperty, Orientation.Vertical),
				SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Left),
				SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center),
				SetValue(Layoutable.MarginProperty, new Thickness(20, 0, 0, 0))));

			// A drop-down in the detail area. A BorderThickness of 0 removes its outline, and the
			// bold size-24 gray text matches the detail text boxes around it.
			styles.Add(CreateStyle(x => x.OfType<ComboBox>().Class("mainReadingDetailTextBoxRightCombo"),
				SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Left),
				SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center),
				SetValue(TemplatedControl.FontSizeProperty, 24.0),
				SetValue(TemplatedControl.ForegroundProperty, Brush.Parse("#707070")),
				SetValue(TemplatedControl.FontWeightProperty, FontWeight.Bold),
				SetValue(TemplatedControl.BorderThicknessProperty, new Thickness(0))));

			// Mirror of the left column: right-aligned, with a 20-pixel margin on the right side
			// only.
			styles.Add(CreateStyle(x => x.OfType<StackPanel>().Class("mainReadingDetailTextBoxRight"),
				SetValue(StackPanel.OrientationProperty, Orientation.Vertical),
				SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Right),
				SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center),
				SetValue(Layoutable.MarginProperty, new Thickness(0, 0, 20, 0))));

			// OfType matches the exact control type. So this StackPanel style and the TextBlock
			// style with the same mainReadingNumber class further down apply independently. The
			// panel centers its column, and the text inside gets the large number font.
			styles.Add(CreateStyle(x => x.OfType<StackPanel>().Class("mainReadingNumber"),
				SetValue(StackPanel.OrientationProperty, Orientation.Vertical),
				SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center),
				SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center),
				SetValue(Layoutable.MarginProperty, new Thickness(0))));

			styles.Add(CreateStyle(x => x.OfType<TextBlock>().Class("ButtonTextWhite"),
				SetValue(TextBlock.FontSizeProperty, 20.0),
				SetValue(TextBlock.ForegroundProperty, Brush.Parse("#F0F0F0")),
				SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center),
				SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Bottom)));

			// Large reading text at size 160 in the QuartzEF family, loaded through baseUri. It is
			// bottom-aligned. The Minimal variant that follows is top-aligned and otherwise
			// identical.
			styles.Add(CreateStyle(x => x.OfType<TextBlock>().Class("mainReadingNumber"),
				SetValue(TextBlock.FontSizeProperty, 160.0),
				SetValue(TextBlock.ForegroundProperty, Brush.Parse("#36184D")),
				SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center),
				SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Bottom),
				SetValue(TextBlock.FontFamilyProperty, new FontFamily(baseUri, "QuartzEF"))));

			styles.Add(CreateStyle(x => x.OfType<TextBlock>().Class("mainReadingNumberMinimal"),
				SetValue(TextBlock.FontSizeProperty, 160.0),
				SetValue(TextBlock.ForegroundProperty, Brush.Parse("#36184D")),
				SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center),
				SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Top),
				SetValue(TextBlock.FontFamilyProperty, new FontFamily(baseUri, "QuartzEF"))));

			// Smaller secondary number at size 75 in the same font. It is gray instead of the
			// large number's color and is centered vertically.
			styles.Add(CreateStyle(x => x.OfType<TextBlock>().Class("mainReadingNumberSmall"),
				SetValue(TextBlock.FontSizeProperty, 75.0),
				SetValue(TextBlock.ForegroundProperty, Brush.Parse("#707070")),
				SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center),
				SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center),
				SetValue(TextBlock.FontFamilyProperty, new FontFamily(baseUri, "QuartzEF"))));

			// Negative top margin: Thickness(0, -45, 0, 0) places the panel 45 pixels higher than
			// layout would otherwise put it. The top-aligned size-160 text inside it therefore
			// starts higher and can overlap whatever sits above.
			styles.Add(CreateStyle(x => x.OfType<StackPanel>().Class("mainMinimalReadingNumber"),
				SetValue(StackPanel.OrientationProperty, Orientation.Vertical),
				SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center),
				SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Top),
				SetValue(Layoutable.MarginProperty, new Thickness(0, -45, 0, 0))));

			// Uses the same class name as the panel above, but on TextBlock, so one class
			// attribute styles both the minimal number panel and its text.
			styles.Add(CreateStyle(x => x.OfType<TextBlock>().Class("mainMinimalReadingNumber"),
				SetValue(TextBlock.FontSizeProperty, 160.0),
				SetValue(TextBlock.ForegroundProperty, Brush.Parse("#36184D")),
				SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center),
				SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Top),
				SetValue(TextBlock.FontFamilyProperty, new FontFamily(baseUri, "QuartzEF"))));

			// Same as mainReadingNumberSmall, except that it also resets Margin to 0.
			styles.Add(CreateStyle(x => x.OfType<TextBlock>().Class("mainMinimalReadingNumberSmall"),
				SetValue(TextBlock.FontSizeProperty, 75.0),
				SetValue(TextBlock.ForegroundProperty, Brush.Parse("#707070")),
				SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center),
				SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center),
				SetValue(TextBlock.FontFamilyProperty, new FontFamily(baseUri, "QuartzEF")),
				SetValue(Layoutable.MarginProperty, new Thickness(0))));

			// The right and left detail labels share size 24, bold weight and color. They differ
			// only in horizontal alignment.
			styles.Add(CreateStyle(x => x.OfType<TextBlock>().Class("mainReadingDetailTextRight"),
				SetValue(TextBlock.FontSizeProperty, 24.0),
				SetValue(TextBlock.ForegroundProperty, Brush.Parse("#68338C")),
				SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Right),
				SetValue(TextBlock.FontWeightProperty, FontWeight.Bold)));

			styles.Add(CreateStyle(x => x.OfType<TextBlock>().Class("mainReadingDetailTextLeft"),
				SetValue(TextBlock.FontSizeProperty, 24.0),
				SetValue(TextBlock.ForegroundProperty, Brush.Parse("#68338C")),
				SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Left),
				SetValue(TextBlock.FontWeightProperty, FontWeight.Bold)));

			// QR frame: a fixed 220 by 220 border with 2 pixels of border and 10 of padding on
			// each side. That leaves 220 - 2*(2+10) = 196 pixels for content.
			styles.Add(CreateStyle(x => x.OfType<Border>().Class("QrBox"),
				SetValue(Border.BorderThicknessProperty, new Thickness(2)),
				SetValue(Border.BorderBrushProperty, Brush.Parse("#68338C")),
				SetValue(Decorator.PaddingProperty, new Thickness(10)),
				SetValue(Border.BackgroundProperty, Brush.Parse("#ffffff")),
				SetValue(Border.CornerRadiusProperty, new CornerRadius(10)),
				SetValue(Layoutable.WidthProperty, 220.0),
				SetValue(Layoutable.HeightProperty, 220.0)));

			// Inner QR panel at 180 by 180, centered in the 196-pixel area the frame leaves. That
			// gives (196 - 180) / 2 = 8 pixels of slack on each side.
			styles.Add(CreateStyle(x => x.OfType<StackPanel>().Class("QrBox"),
				SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center),
				SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center),
				SetValue(Layoutable.WidthProperty, 180.0),
				SetValue(Layoutable.HeightProperty, 180.0)));

			// Caption text: bold, size 24, centered on both axes.
			styles.Add(CreateStyle(x => x.OfType<TextBlock>().Class("QrBoxUrl"),
				SetValue(TextBlock.FontSizeProperty, 24.0),
				SetValue(TextBlock.ForegroundProperty, Brush.Parse("#68338C")),
				SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center),
				SetValue(TextBlock.FontWeightProperty, FontWeight.Bold),
				SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center),
				SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center)));

			// Log frame: the Border draws a 1-pixel outline with rounded corners of radius 10. A
			// ListBox with the same class sets its own border thickness to 0, so a list placed in
			// this frame shows only one outline.
			styles.Add(CreateStyle(x => x.OfType<Border>().Class("LogContainer"),
				SetValue(Border.BorderThicknessProperty, new Thickness(1)),
				SetValue(Border.BorderBrushProperty, Brush.Parse("#68338C")),
				SetValue(Border.CornerRadiusProperty, new CornerRadius(10))));

			// Fixed 944 by 360 list on a white background with 5 pixels of padding.
			styles.Add(CreateStyle(x => x.OfType<ListBox>().Class("LogContainer"),
				SetValue(TemplatedControl.BorderThicknessProperty, new Thickness(0)),
				SetValue(TemplatedControl.BorderBrushProperty, Brush.Parse("#68338C")),
				SetValue(TemplatedControl.BackgroundProperty, Brush.Parse("#ffffff")),
				SetValue(Layoutable.WidthProperty, 944.0),
				SetValue(Layoutable.HeightProperty, 360.0),
				SetValue(TemplatedControl.PaddingProperty, new Thickness(5))));

			// Uniform 20-pixel margin on all four sides around the centered log panel.
			styles.Add(CreateStyle(x => x.OfType<StackPanel>().Class("LogContainer"),
				SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center),
				SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center),
				SetValue(Layoutable.MarginProperty, new Thickness(20))));

			// A log line only sets alignment. Its orientation is left at the StackPanel default.
			styles.Add(CreateStyle(x => x.OfType<StackPanel>().Class("LogLine"),
				SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Left),
				SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center)));

			// Time part of a log line: bold, size 18. A 10-pixel right margin keeps a gap before
			// the next element on its right.
			styles.Add(CreateStyle(x => x.OfType<TextBlock>().Class("LogLineTime"),
				SetValue(TextBlock.FontSizeProperty, 18.0),
				SetValue(Layoutable.MarginProperty, new Thickness(0, 0, 10, 0)),
				SetValue(TextBlock.FontWeightProperty, FontWeight.Bold)));

			// Message part of a log line: the same size 18 as the time, but at normal weight.
			styles.Add(CreateStyle(x => x.OfType<TextBlock>().Class("LogLineText"),
				SetValue(TextBlock.FontSizeProperty, 18.0)));

			// Log buttons get a 20-pixel margin on every side.
			styles.Add(CreateStyle(x => x.OfType<Button>().Class("LogButton"),
				SetValue(Layoutable.MarginProperty, new Thickness(20))));

			// Header bar fixed at 1024 by 60 with a light gray fill, laying its children out left
			// to right. footerMaster below uses the same size and fill.
			styles.Add(CreateStyle(x => x.OfType<StackPanel>().Class("headerMaster"),
				SetValue(Layoutable.WidthProperty, 1024.0),
				SetValue(Layoutable.HeightProperty, 60.0),
				SetValue(Panel.BackgroundProperty, Brush.Parse("#E3E3E3")),
				SetValue(StackPanel.OrientationProperty, Orientation.Horizontal),
				SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center),
				SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center),
				SetValue(Layoutable.MarginProperty, new Thickness(0))));

			// Each header section stacks its content vertically and centers it on both axes.
			styles.Add(CreateStyle(x => x.OfType<StackPanel>().Class("header"),
				SetValue(StackPanel.OrientationProperty, Orientation.Vertical),
				SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center),
				SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center),
				SetValue(Layoutable.MarginProperty, new Thickness(0))));

			// Header text is size 18 and gray. TextAlignment centers each line within the text
			// block's own width.
			styles.Add(CreateStyle(x => x.OfType<TextBlock>().Class("header"),
				SetValue(TextBlock.FontSizeProperty, 18.0),
				SetValue(TextBlock.ForegroundProperty, Brush.Parse("#707070")),
				SetValue(TextBlock.TextAlignmentProperty, TextAlignment.Center)));

			// Header icon image at 20 by 20. Stretch.Uniform scales the picture to fit inside that
			// box without changing its aspect ratio.
			styles.Add(CreateStyle(x => x.OfType<Image>().Class("header"),
				SetValue(Layoutable.MarginProperty, new Thickness(0)),
				SetValue(Layoutable.WidthProperty, 20.0),
				SetValue(Layoutable.HeightProperty, 20.0),
				SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center),
				SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center),
				SetValue(Image.StretchProperty, Stretch.Uniform)));

			// Header button at 20 by 20 with no border and 6 pixels of padding. That leaves 20 -
			// 2*6 = 8 pixels for its content.
			styles.Add(CreateStyle(x => x.OfType<Button>().Class("header"),
				SetValue(Layoutable.MarginProperty, new Thickness(0)),
				SetValue(Layoutable.WidthProperty, 20.0),
				SetValue(Layoutable.HeightProperty, 20.0),
				SetValue(TemplatedControl.BorderThicknessProperty, new Thickness(0)),
				SetValue(TemplatedControl.BackgroundProperty, Brush.Parse("Transparent")),
				SetValue(TemplatedControl.PaddingProperty, new Thickness(6))));

			// Template() steps into the button's control template. This setter therefore reaches
			// the ContentPresenter inside the template, not the button itself, and gives it square
			// corners.
			styles.Add(CreateStyle(x => x.OfType<Button>().Class("header").Template().OfType<ContentPresenter>(),
				SetValue(ContentPresenter.CornerRadiusProperty, new CornerRadius(0))));

			// Class(":pointerover") matches Avalonia's pointerover pseudoclass, which is kept
			// alongside the style classes. This style applies only while the pointer is over a
			// header button, and it gives that button's template presenter a light fill.
			styles.Add(CreateStyle(x => x.OfType<Button>().Class(":pointerover").Class("header").Template().OfType<ContentPresenter>(),
				SetValue(ContentPresenter.BackgroundProperty, Brush.Parse("#F0F0F0"))));

			// Main content row: white fill, children laid out left to right, centered, no margin.
			styles.Add(CreateStyle(x => x.OfType<StackPanel>().Class("mainMaster"),
				SetValue(Panel.BackgroundProperty, Brush.Parse("#ffffff")),
				SetValue(StackPanel.OrientationProperty, Orientation.Horizontal),
				SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center),
				SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center),
				SetValue(Layoutable.MarginProperty, new Thickness(0))));

			// Minimal main area fixed at 1024 by 480. It is the same width as the 60-high header
			// and footer bars.
			styles.Add(CreateStyle(x => x.OfType<StackPanel>().Class("mainMinimalMaster"),
				SetValue(Layoutable.WidthProperty, 1024.0),
				SetValue(Layoutable.HeightProperty, 480.0),
				SetValue(Panel.BackgroundProperty, Brush.Parse("#ffffff")),
				SetValue(StackPanel.OrientationProperty, Orientation.Horizontal),
				SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center),
				SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center),
				SetValue(Layoutable.MarginProperty, new Thickness(0))));

			styles.Add(CreateStyle(x => x.OfType<StackPanel>().Class("main"),
				SetValue(StackPanel.OrientationProperty, Orientation.Horizontal),
				SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center),
				SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center),
				SetValue(Layoutable.MarginProperty, new Thickness(0))));

			// Stacks its children vertically, with the same settings as mainMinimal below.
			styles.Add(CreateStyle(x => x.OfType<StackPanel>().Class("mainHorizontal"),
				SetValue(StackPanel.OrientationProperty, Orientation.Vertical),
				SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center),
				SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center),
				SetValue(Layoutable.MarginProperty, new Thickness(0))));

			styles.Add(CreateStyle(x => x.OfType<StackPanel>().Class("mainMinimal"),
				SetValue(StackPanel.OrientationProperty, Orientation.Vertical),
				SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center),
				SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center),
				SetValue(Layoutable.MarginProperty, new Thickness(0))));

			// Base text in the main area is size 16. Button text and header text, below, are size
			// 20, and the header text is also bold and gray.
			styles.Add(CreateStyle(x => x.OfType<TextBlock>().Class("main"),
				SetValue(TextBlock.FontSizeProperty, 16.0),
				SetValue(TextBlock.ForegroundProperty, Brush.Parse("#68338C"))));

			styles.Add(CreateStyle(x => x.OfType<TextBlock>().Class("mainButtonText"),
				SetValue(TextBlock.FontSizeProperty, 20.0),
				SetValue(TextBlock.ForegroundProperty, Brush.Parse("#68338C"))));

			styles.Add(CreateStyle(x => x.OfType<TextBlock>().Class("mainHeaderText"),
				SetValue(TextBlock.FontSizeProperty, 20.0),
				SetValue(TextBlock.ForegroundProperty, Brush.Parse("#707070")),
				SetValue(TextBlock.FontWeightProperty, FontWeight.Bold)));

			// Scale picture fixed at 363 by 405. With Stretch.Uniform the image keeps its aspect
			// ratio and is fitted inside that box, leaving empty bands if its own ratio differs.
			styles.Add(CreateStyle(x => x.OfType<Image>().Class("dScale"),
				SetValue(Layoutable.WidthProperty, 363.0),
				SetValue(Layoutable.HeightProperty, 405.0),
				SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center),
				SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center),
				SetValue(Image.StretchProperty, Stretch.Uniform)));

			// Header icons at 20 by 20, with a 10-pixel right margin spacing them from the next
			// element on the right.
			styles.Add(CreateStyle(x => x.OfType<Image>().Class("mainHeaderIcon"),
				SetValue(Layoutable.WidthProperty, 20.0),
				SetValue(Layoutable.HeightProperty, 20.0),
				SetValue(Layoutable.MarginProperty, new Thickness(0, 0, 10, 0)),
				SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center),
				SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center),
				SetValue(Image.StretchProperty, Stretch.Uniform)));

			styles.Add(CreateStyle(x => x.OfType<StackPanel>().Class("mainHeaderDimensionsTextStack"),
				SetValue(StackPanel.OrientationProperty, Orientation.Vertical),
				SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center),
				SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center)));

			// versionMachine panels share the settings of mainHeaderDimensionsTextStack: vertical
			// and centered both ways.
			styles.Add(CreateStyle(x => x.OfType<StackPanel>().Class("versionMachine"),
				SetValue(StackPanel.OrientationProperty, Orientation.Vertical),
				SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center),
				SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center)));

			// Dimension text: size 16, gray, centered both ways.
			styles.Add(CreateStyle(x => x.OfType<TextBlock>().Class("mainHeaderDimensionsText"),
				SetValue(TextBlock.FontSizeProperty, 16.0),
				SetValue(TextBlock.ForegroundProperty, Brush.Parse("#707070")),
				SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center),
				SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center)));

			// Main button fixed at 340 by 60 with no border. The two styles that follow step into
			// its template to square the corners and to change the presenter's fill under the
			// pointer.
			styles.Add(CreateStyle(x => x.OfType<Button>().Class("main"),
				SetValue(Layoutable.MarginProperty, new Thickness(0)),
				SetValue(TemplatedControl.BorderThicknessProperty, new Thickness(0)),
				SetValue(TemplatedControl.BackgroundProperty, Brush.Parse("Transparent")),
				SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch),
				SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Stretch),
				SetValue(TemplatedControl.BackgroundProperty, Brush.Parse("#F0F0F0")),
				SetValue(Layoutable.WidthProperty, 340.0),
				SetValue(Layoutable.HeightProperty, 60.0)));

			styles.Add(CreateStyle(x => x.OfType<Button>().Class("main").Template().OfType<ContentPresenter>(),
				SetValue(ContentPresenter.CornerRadiusProperty, new CornerRadius(0))));

			styles.Add(CreateStyle(x => x.OfType<Button>().Class(":pointerover").Class("main").Template().OfType<ContentPresenter>(),
				SetValue(ContentPresenter.BackgroundProperty, Brush.Parse("#D9D9D9"))));

			// Footer bar matches headerMaster: 1024 by 60, light gray, children left to right.
			styles.Add(CreateStyle(x => x.OfType<StackPanel>().Class("footerMaster"),
				SetValue(Layoutable.WidthProperty, 1024.0),
				SetValue(Layoutable.HeightProperty, 60.0),
				SetValue(Panel.BackgroundProperty, Brush.Parse("#E3E3E3")),
				SetValue(StackPanel.OrientationProperty, Orientation.Horizontal),
				SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center),
				SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center),
				SetValue(Layoutable.MarginProperty, new Thickness(0))));

			styles.Add(CreateStyle(x => x.OfType<StackPanel>().Class("footer"),
				SetValue(StackPanel.OrientationProperty, Orientation.Vertical),
				SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center),
				SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center),
				SetValue(Layoutable.MarginProperty, new Thickness(0))));

			// Footer text is size 16, and footer button text is size 20. Both use the main area's
			// text color.
			styles.Add(CreateStyle(x => x.OfType<TextBlock>().Class("footer"),
				SetValue(TextBlock.FontSizeProperty, 16.0),
				SetValue(TextBlock.ForegroundProperty, Brush.Parse("#68338C"))));

			styles.Add(CreateStyle(x => x.OfType<TextBlock>().Class("footerButtonText"),
				SetValue(TextBlock.FontSizeProperty, 20.0),
				SetValue(TextBlock.ForegroundProperty, Brush.Parse("#68338C"))));

			// Footer icons are 25 by 25, a little larger than the 20 by 20 header icons, and have
			// the same 10-pixel right margin.
			styles.Add(CreateStyle(x => x.OfType<Image>().Class("footerIcon"),
				SetValue(Layoutable.WidthProperty, 25.0),
				SetValue(Layoutable.HeightProperty, 25.0),
				SetValue(Layoutable.MarginProperty, new Thickness(0, 0, 10, 0)),
				SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center),
				SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center),
				SetValue(Image.StretchProperty, Stretch.Uniform)));

			// Footer buttons are 385 by 60, the same size as PurpleButton and GrayButton. Like the
			// main buttons, the template styles that follow give them square corners and a fill
			// under the pointer.
			styles.Add(CreateStyle(x => x.OfType<Button>().Class("footer"),
				SetValue(Layoutable.MarginProperty, new Thickness(0)),
				SetValue(TemplatedControl.BorderThicknessProperty, new Thickness(0)),
				SetValue(TemplatedControl.BackgroundProperty, Brush.Parse("Transparent")),
				SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch),
				SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Stretch),
				SetValue(TemplatedControl.BackgroundProperty, Brush.Parse("#E3E3E3")),
				SetValue(Layoutable.WidthProperty, 385.0),
				SetValue(Layoutable.HeightProperty, 60.0)));

			styles.Add(CreateStyle(x => x.OfType<Button>().Class("footer").Template().OfType<ContentPresenter>(),
				SetValue(ContentPresenter.CornerRadiusProperty, new CornerRadius(0))));

			styles.Add(CreateStyle(x => x.OfType<Button>().Class(":pointerover").Class("footer").Template().OfType<ContentPresenter>(),
				SetValue(ContentPresenter.BackgroundProperty, Brush.Parse("#D9D9D9"))));

			// Sets only the foreground color, so size and font come from any other class on the
			// same TextBlock.
			styles.Add(CreateStyle(x => x.OfType<TextBlock>().Class("mainMinimalGray"),
				SetValue(TextBlock.ForegroundProperty, Brush.Parse("#707070"))));

			// Centered number text in a fixed slot: 220 wide in the minimal layout and 150 in the
			// standard one. The slot keeps its width whatever the length of the text.
			styles.Add(CreateStyle(x => x.OfType<TextBlock>().Class("mainMinimalNumberWeight"),
				SetValue(Layoutable.WidthProperty, 220.0),
				SetValue(TextBlock.TextAlignmentProperty, TextAlignment.Center)));

			styles.Add(CreateStyle(x => x.OfType<TextBlock>().Class("mainNumberWeight"),
				SetValue(Layoutable.WidthProperty, 150.0),
				SetValue(TextBlock.TextAlignmentProperty, TextAlignment.Center)));

			// Colored action button, 385 by 60. Its template presenter gets rounded corners of
			// radius 10 and a different fill under the pointer.
			styles.Add(CreateStyle(x => x.OfType<Button>().Class("PurpleButton"),
				SetValue(Layoutable.MarginProperty, new Thickness(0)),
				SetValue(TemplatedControl.BorderThicknessProperty, new Thickness(0)),
				SetValue(TemplatedControl.BackgroundProperty, Brush.Parse("Transparent")),
				SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch),
				SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Stretch),
				SetValue(TemplatedControl.BackgroundProperty, Brush.Parse("#654798")),
				SetValue(Layoutable.WidthProperty, 385.0),
				SetValue(Layoutable.HeightProperty, 60.0)));

			styles.Add(CreateStyle(x => x.OfType<Button>().Class("PurpleButton").Template().OfType<ContentPresenter>(),
				SetValue(ContentPresenter.CornerRadiusProperty, new CornerRadius(10))));

			styles.Add(CreateStyle(x => x.OfType<Button>().Class(":pointerover").Class("PurpleButton").Template().OfType<ContentPresenter>(),
				SetValue(ContentPresenter.BackgroundProperty, Brush.Parse("#68338C"))));

			// Gray counterpart of PurpleButton with the same size and corner radius. It sets no
			// Margin, so whatever margin applies otherwise is kept.
			styles.Add(CreateStyle(x => x.OfType<Button>().Class("GrayButton"),
				SetValue(TemplatedControl.BorderThicknessProperty, new Thickness(0)),
				SetValue(TemplatedControl.BackgroundProperty, Brush.Parse("Transparent")),
				SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch),
				SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Stretch),
				SetValue(TemplatedControl.BackgroundProperty, Brush.Parse("#707070")),
				SetValue(Layoutable.WidthProperty, 385.0),
				SetValue(Layoutable.HeightProperty, 60.0)));

			styles.Add(CreateStyle(x => x.OfType<Button>().Class("GrayButton").Template().OfType<ContentPresenter>(),
				SetValue(ContentPresenter.CornerRadiusProperty, new CornerRadius(10))));

			styles.Add(CreateStyle(x => x.OfType<Button>().Class(":pointerover").Class("GrayButton").Template().OfType<ContentPresenter>(),
				SetValue(ContentPresenter.BackgroundProperty, Brush.Parse("#8A8A8A"))));

			// Headline text: bold, size 30, centered. SubHeadline below is bold, size 18, in
			// another color.
			styles.Add(CreateStyle(x => x.OfType<TextBlock>().Class("HeadLine"),
				SetValue(TextBlock.FontSizeProperty, 30.0),
				SetValue(TextBlock.ForegroundProperty, Brush.Parse("#68338C")),
				SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center),
				SetValue(TextBlock.FontWeightProperty, FontWeight.Bold)));

			styles.Add(CreateStyle(x => x.OfType<TextBlock>().Class("SubHeadline"),
				SetValue(TextBlock.FontSizeProperty, 18.0),
				SetValue(TextBlock.ForegroundProperty, Brush.Parse("#952A8A")),
				SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center),
				SetValue(TextBlock.FontWeightProperty, FontWeight.Bold)));

			// Error text: bold, in the error color.
			styles.Add(CreateStyle(x => x.OfType<TextBlock>().Class("Error"),
				SetValue(TextBlock.ForegroundProperty, Brush.Parse("#FF003D")),
				SetValue(TextBlock.FontWeightProperty, FontWeight.Bold)));

			// An Error StackPanel becomes a 1024 by 60 bar filled with the same error color, the
			// same size as the header bar.
			styles.Add(CreateStyle(x => x.OfType<StackPanel>().Class("Error"),
				SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch),
				SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Stretch),
				SetValue(Panel.BackgroundProperty, Brush.Parse("#FF003D")),
				SetValue(Layoutable.WidthProperty, 1024.0),
				SetValue(Layoutable.HeightProperty, 60.0)));

			// Option buttons, 256 by 60, with white size-24 text. A 10-pixel bottom margin
			// separates buttons stacked vertically.
			styles.Add(CreateStyle(x => x.OfType<Button>().Class("DimRdioButtons"),
				SetValue(TemplatedControl.BorderThicknessProperty, new Thickness(0)),
				SetValue(TemplatedControl.BackgroundProperty, Brush.Parse("Transparent")),
				SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch),
				SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Stretch),
				SetValue(TemplatedControl.BackgroundProperty, Brush.Parse("#707070")),
				SetValue(Layoutable.WidthProperty, 256.0),
				SetValue(Layoutable.HeightProperty, 60.0),
				SetValue(TemplatedControl.FontSizeProperty, 24.0),
				SetValue(Layoutable.MarginProperty, new Thickness(0, 0, 0, 10)),
				SetValue(TemplatedControl.ForegroundProperty, Brush.Parse("#FFFFFF"))));

			styles.Add(CreateStyle(x => x.OfType<Button>().Class("DimRdioButtons").Template().OfType<ContentPresenter>(),
				SetValue(ContentPresenter.CornerRadiusProperty, new CornerRadius(10))));

			styles.Add(CreateStyle(x => x.OfType<Button>().Class(":pointerover").Class("DimRdioButtons").Template().OfType<ContentPresenter>(),
				SetValue(ContentPresenter.BackgroundProperty, Brush.Parse("#8A8A8A"))));

			// Selected is added after all the other button styles. On a button that also carries
			// DimRdioButtons or another class here, its Background therefore replaces that class's
			// Background. The hover styles act on the template presenter instead, so they still
			// apply.
			styles.Add(CreateStyle(x => x.OfType<Button>().Class("Selected"),
				SetValue(TemplatedControl.BackgroundProperty, Brush.Parse("#654798"))));

			// Divider fixed at 1 pixel wide. Its height is left to layout, and the line's color
			// comes from Background.
			styles.Add(CreateStyle(x => x.OfType<Border>().Class("DeviderLine"),
				SetValue(Border.BackgroundProperty, Brush.Parse("#654798")),
				SetValue(Layoutable.WidthProperty, 1.0)));
		}

		/// <summary>
		/// Builds one Style: the Style constructor applies the selector lambda, which chains type,
		/// class and template steps onto the starting selector. Setters are added in argument
		/// order. With no setters, the style matches but changes nothing.
		/// </summary>
		private static Style CreateStyle(Func<Selector, Selector> selector, params Setter[] setters)
		{
			var style = new Style(selector);
			foreach (var setter in setters)
				style.Setters.Add(setter);
			return style;
		}

		/// <summary>
		/// Wraps a property and a boxed value in a Setter without checking the value here. The
		/// literals above are therefore written in the property's own type, for example 24.0 for a
		/// double-typed font size.
		/// </summary>
		private static Setter SetValue(AvaloniaProperty property, object value)
		{
			return new Setter(property, value);
		}
	}
}
