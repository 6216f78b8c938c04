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
        [Fact]
        public void ASavedPageLoadsAgainAndItsRectangleIsDrawnIntoThePreview()
        {
            var root = Configs.Open("LoaderVG");
            var layer = new Layer { Name = "Base", LayerIndex = 1 };
            root.GaugeAppConfiguration.PageViewConfiguration.Layers.Add(layer);
            var page = new Page { DisplayName = "Main" };
            layer.Pages.Add(page);
            page.Children.Add(new RectangleWidget { X = 10, Y = 20, Width = 30, Height = 10, PenWidth = 0, FillColorBegin = Color.Red, FillColorEnd = Color.Red, DrawMode = DrawingMode.Day | DrawingMode.Night });
            var path = Path.Combine(ConfigurationPath.ConfigDirectory, "Screens.zaldarenConfig");
            ConfigurationService.SaveAsConfiguration(root, path);
            ConfigurationService.CloseConfiguration();

            var reopened = ConfigurationService.OpenConfiguration(new ConfigurationItem { Name = "Screens", Path = path });
            Assert.True(reopened.LoadCompleted, reopened.UpgradeErrorMessage);
            page = reopened.GaugeAppConfiguration.PageViewConfiguration.Layers.Single().Pages.Single();
            var rectangle = Assert.IsType<RectangleWidget>(page.Children.Single());
            page.GenerateDrawingPrimitives(DrawingMode.Day, 1);
            var primitive = Assert.IsType<RectanglePrimitive>(rectangle.GetDrawingPrimitives().Single());
            Assert.Equal((30, 10, Color.Red.ToArgb()), (primitive.Width, primitive.Height, primitive.FillColorBegin.ToArgb()));

            var engine = new RasterDrawingEngine();
            engine.Render(page, new DrawingServices(engine) { DrawingMode = DrawingMode.Day, CurrentFrame = 2 });
            // y counts up from the bottom of the screen
            Assert.Equal(Color.Red.ToArgb(), engine.GetPixel(25, engine.Height - 1 - 25).ToArgb());
            // this display exports its base layer background separately: the preview paints it white
            Assert.Equal(Color.White.ToArgb(), engine.GetPixel(5, engine.Height - 1 - 5).ToArgb());
        }
    }
}
