/*
 * Tests on screens of the LoaderVG configuration, each starting from a base layer with one page
 * built by AddMainPage. A widget's primitives exist only after GenerateDrawingPrimitives has run
 * on its page or on the widget itself, and GetDrawingPrimitives then reads them.
 * RasterDrawingEngine renders a page into pixels that GetPixel reads back, with y counted from the
 * bottom. The tests cover saving and reopening, flow-container layout, keyboard widgets with and
 * without the keyboard application, importing a font group, and a fresh widget at frame zero.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using IxtaTix.ObjectModel.DrawingEngine;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.GaugeInformation;
using IxtaTix.ObjectModel.GaugeInformation.PageViews;

namespace IxtaTix.ObjectModel.Apps.Tests
{
    public class ScreenTests
    {
        /// <summary>Adds a base layer with one page, "Main", to the configuration's screens.</summary>
        static Page AddMainPage(ConfigurationRoot root)
        {
            // The layer is added to the configuration's layers before the page is put in it, so
            // the page belongs to the opened configuration.
            var layer = new Layer { Name = "Base", LayerIndex = 1 };
            root.GaugeAppConfiguration.PageViewConfiguration.Layers.Add(layer);
            var page = new Page { DisplayName = "Main" };
            layer.Pages.Add(page);
            return page;
        }

        [Fact]
        public void ASavedPageLoadsAgainAndItsRectangleIsDrawnIntoThePreview()
        {
            var root = Configs.Open("LoaderVG");
            var page = AddMainPage(root);
            // A pen width of 0 with equal begin and end colours gives a plain red fill with no
            // border. Day | Night makes the rectangle drawn in the day mode used below.
            page.Children.Add(new RectangleWidget { X = 10, Y = 20, Width = 30, Height = 10, PenWidth = 0, FillColorBegin = Color.Red, FillColorEnd = Color.Red, DrawMode = DrawingMode.Day | DrawingMode.Night });
            var path = Path.Combine(ConfigurationPath.ConfigDirectory, "Screens.zaldarenConfig");
            ConfigurationService.SaveAsConfiguration(root, path);
            // The configuration is closed before it is reopened, so everything checked after this
            // point was read back from the file.
            ConfigurationService.CloseConfiguration();

            var reopened = ConfigurationService.OpenConfiguration(new ConfigurationItem { Name = "Screens", Path = path });
            // If loading fails, the upgrade error message becomes the assertion's message.
            Assert.True(reopened.LoadCompleted, reopened.UpgradeErrorMessage);
            page = reopened.GaugeAppConfiguration.PageViewConfiguration.Layers.Single().Pages.Single();
            var rectangle = Assert.IsType<RectangleWidget>(page.Children.Single());
            // Primitives are generated for frame 1 before the rectangle's primitives are read.
            page.GenerateDrawingPrimitives(DrawingMode.Day, 1);
            var primitive = Assert.IsType<RectanglePrimitive>(rectangle.GetDrawingPrimitives().Single());
            Assert.Equal((30, 10, Color.Red.ToArgb()), (primitive.Width, primitive.Height, primitive.FillColorBegin.ToArgb()));

            var engine = new RasterDrawingEngine();
            // Rendering uses frame 2, a later frame than the one generated above.
            engine.Render(page, new DrawingServices(engine) { DrawingMode = DrawingMode.Day, CurrentFrame = 2 });
            // y counts up from the bottom of the screen
            Assert.Equal(Color.Red.ToArgb(), engine.GetPixel(25, engine.Height - 1 - 25).ToArgb());
            // this display exports its base layer background separately: the preview paints it white
            Assert.Equal(Color.White.ToArgb(), engine.GetPixel(5, engine.Height - 1 - 5).ToArgb());
        }

        [Fact]
        public void AFlowContainerPacksItsRowAtTheBottomAndLeavesAHiddenChildInPlace()
        {
            var page = AddMainPage(Configs.Open("LoaderVG"));
            // Left and Bottom alignment pack the visible children into a row at the container's
            // lower left corner.
            var container = new ContainerWidget { X = 0, Y = 0, Width = 100, Height = 100, HorizontalFlowLayout = Alignment.Left, VerticalFlowLayout = Alignment.Bottom };
            page.Children.Add(container);
            var shown = new RectangleWidget { Width = 30, Height = 10, PenWidth = 0, FillColorBegin = Color.Red, FillColorEnd = Color.Red, DrawMode = DrawingMode.Day | DrawingMode.Night };
            // The hidden child keeps an explicit position of (50, 50) so it can be told apart from
            // a laid-out one.
            var hidden = new RectangleWidget { X = 50, Y = 50, Width = 30, Height = 10, PenWidth = 0, FillColorBegin = Color.Blue, FillColorEnd = Color.Blue, DrawMode = DrawingMode.Day | DrawingMode.Night, SimulationVisible = false };
            container.Children.Add(shown);
            container.Children.Add(hidden);

            // each redraw lays the container out again
            for (int frame = 1; frame <= 3; frame++)
                page.GenerateDrawingPrimitives(DrawingMode.Day, frame);

            // With y counted from the bottom, the bottom row sits at (0, 0).
            Assert.Equal((0, 0), (shown.X, shown.Y));
            // The hidden child was skipped by every layout pass and stays where it was placed.
            Assert.Equal((50, 50), (hidden.X, hidden.Y));
            var engine = new RasterDrawingEngine();
            engine.Render(page, new DrawingServices(engine) { DrawingMode = DrawingMode.Day, CurrentFrame = 4 });
            // y counts up from the bottom of the screen, so the row sits on the container's bottom edge
            Assert.Equal(Color.Red.ToArgb(), engine.GetPixel(10, engine.Height - 1 - 5).ToArgb());
            // y = 95 is near the container's top edge, where nothing red was placed.
            Assert.NotEqual(Color.Red.ToArgb(), engine.GetPixel(10, engine.Height - 1 - 95).ToArgb());
        }

        [Fact]
        public void AKeyboardWidgetWithNoKeyboardsConfiguredIsDrawnWithTheKeypad()
        {
            var root = Configs.Open("LoaderVG");
            var page = AddMainPage(root);
            var widget = new KeyboardWidget { X = 0, Y = 0 };
            page.Children.Add(widget);
            // This confirms the precondition: no keyboard is configured in the widget's
            // application data.
            Assert.Empty(widget.ApplicationData.Keyboards);

            page.GenerateDrawingPrimitives(DrawingMode.Day, 1);

            var primitive = Assert.IsType<KeyboardPrimitive>(widget.GetDrawingPrimitives().Single());
            // sized by the built-in keypad image
            Assert.True(primitive.Width > 0 && primitive.Height > 0);
        }

        [Fact]
        public void AKeyboardWidgetInAProjectWithoutTheKeyboardApplicationIsDrawnAndEdited()
        {
            var root = Configs.Open("LoaderVG");
            var applications = root.ProgrammingConfiguration.Applications;
            // Single fails unless the LoaderVG configuration has exactly one Keyboard application
            // to remove.
            applications.Remove(applications.Single(a => a.ApplicationName == "Keyboard"));
            var page = AddMainPage(root);
            var widget = new KeyboardWidget { X = 0, Y = 0 };
            page.Children.Add(widget);

            page.GenerateDrawingPrimitives(DrawingMode.Day, 1);

            // The widget still produces one keyboard primitive; it just has no keyboard.
            Assert.Null(Assert.IsType<KeyboardPrimitive>(widget.GetDrawingPrimitives().Single()).Keyboard);
            // The Keyboard property still appears among the editable properties after the
            // application is gone.
            Assert.Contains(widget.GetEditableProperties(), p => p.PropertyName == "Keyboard");
        }

        [Fact]
        public void AnImportedFontGroupWhoseLanguagesTheProjectLacksGetsTheProjectsLanguages()
        {
            var root = Configs.Open("LoaderVG");
            // A font group is added to the culture before the import.
            IxtaTix.Tests.DefaultFontGroup.AddTo(root.CultureConfiguration);
            var group = new FontGroup { Name = "Foreign" };
            // The incoming group's only font is tagged German.
            group.Fonts.Add(new FontGroupFont { Name = "Foreign Sans", Language = "German" });
            var text = new TextWidget { FontGroup = group.GuidAsString };
            // The text is the primary item. The font group travels as a secondary item because the
            // text names it by GUID.
            var package = new Framework.ExportPackage();
            package.PrimaryItems.Add(text);
            package.SecondaryItems.Add(group);

            // Only the text is picked to import; the group comes along as its dependency.
            Framework.ExportEngine.ImportItems(package, new() { new Framework.ExportImportItem(text) });

            var font = root.CultureConfiguration.FontGroups.Single(g => g.Name == "Foreign").Fonts.Single();
            // After the import, the font has kept its name but its language reads English.
            Assert.Equal(("Foreign Sans", "English"), (font.Name, font.Language));
        }

        [Fact]
        public void AFreshObjectBuildsItsPrimitivesForFrameZero()
        {
            // The configuration is opened only as a context for the widget.
            Configs.Open("LoaderVG");
            var rectangle = new RectangleWidget { Width = 30, Height = 10, PenWidth = 0, FillColorBegin = Color.Red, FillColorEnd = Color.Red, DrawMode = DrawingMode.Day | DrawingMode.Night };

            // Frame 0 is passed to a widget that has never been drawn and belongs to no page.
            rectangle.GenerateDrawingPrimitives(DrawingMode.Day, 0);

            Assert.IsType<RectanglePrimitive>(rectangle.GetDrawingPrimitives().Single());
        }
    }
}
