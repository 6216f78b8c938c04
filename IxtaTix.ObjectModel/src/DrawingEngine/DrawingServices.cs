/*
 * Renders a tree of screen objects through a pluggable IDrawingEngine. GetScreenImage advances the
 * frame counter and hands the container and this service to the engine. ExecuteDrawLoop walks the
 * tree: for each visible object it pushes position, rotation, mirror and clip state, draws the
 * object's primitives and children, then pops everything in reverse order. DrawingMode and
 * CurrentFrame are per-instance state that the walk reads. Builders is static and must be set
 * through Init before anything reads it.
 */
using IxtaTix.ObjectModel.GaugeInformation;
using System;
using System.Diagnostics;
using System.Drawing;

namespace IxtaTix.ObjectModel.DrawingEngine
{
    public class DrawingServices : IDisposable
    {
        private IDrawingEngine engine;
        private static IDrawingBuilders builders;

        public static IDrawingBuilders Builders
        {
            get
            {
                // Passing null to Init leaves this null, so reads still throw.
                if (builders == null)
                {
                    throw new ApplicationException("Builders Not Initialized.  Initialize during Appliation startup by calling DrawingServices.Init()");
                }

                return builders;
            }
        }

        public DrawingMode DrawingMode { get; set; }
        /// <summary>
        /// Incremented before each generated image, so the first frame is 1.
        /// </summary>
        public int CurrentFrame { get; set; }

        public static void Init(IDrawingBuilders drawingBuilder)
        {
            builders = drawingBuilder;
        }

        public DrawingServices(IDrawingEngine engine)
        {
                     this.engine = engine;
        }

        public System.Drawing.Image GetScreenImage(IScreenObjectContainer gaugeContainer)
        {
            if (engine == null)
            {
                throw new ApplicationException("Drawing Engine Not available on this platform");
            }
            Framework.Utility.Arg.ValidateNotNull(nameof(gaugeContainer), gaugeContainer);

            // With no loaded gauge configuration the engine is not called: a 1x1 bitmap is
            // returned and CurrentFrame stays unchanged.
            if (ConfigurationService.CurrentConfiguration == null || ConfigurationService.CurrentConfiguration.GaugeAppConfiguration == null)
            {
                return new Bitmap(1, 1);
            }
            
            Stopwatch sw = new Stopwatch();
            sw.Start();

            CurrentFrame++;

            var image = engine.GenerateScreenImage(gaugeContainer, this);

            sw.Stop();

            Console.WriteLine("Generate Screen Bitmap in " + sw.ElapsedMilliseconds.ToString());

            return image;
        }
       
        /// <summary>
        /// Treats the container as the root and regenerates its primitives. A container that is not
        /// a ScreenObject casts to null, and nothing is drawn.
        /// </summary>
        public void ExecuteDrawLoop(IScreenObjectContainer container)
        {
            DrawObject(container as ScreenObject, true, true);
        }

        /// <summary>
        /// Every push in this method is matched by a pop later in the same call, so the engine's
        /// transform and clip stacks return to their starting depth.
        /// </summary>
        private void DrawObject(ScreenObject screenObject, bool regeneratePrimitives = false, bool isRoot = false)
        {
            if (screenObject == null)
            {
                return;
            }

            var container = screenObject as IScreenObjectContainer;

            var positionedObject = screenObject as PositionedObject;

            // Recursive calls pass the default false, so in a full draw only the root container
            // calls GenerateDrawingPrimitives.
            if (regeneratePrimitives && container != null)
            {
                screenObject.GenerateDrawingPrimitives(DrawingMode, CurrentFrame);
            }

            // This check runs after regeneration but before any push, so a hidden object returns
            // early without unbalancing the engine stacks.
            if (screenObject.SimulationVisible == false)
            {
                return;
            }

            if (positionedObject != null)
            {
                // For a root, pushing (-X,-Y) and then (X,Y) nets to zero, so a root at (40, 20)
                // draws at the current origin rather than at its own offset.
                if (isRoot)
                {
                    // Reset Drawing Cursor back to top
                    engine.PushTranslateTransform(-positionedObject.X, -positionedObject.Y);
                }
                

                engine.PushTranslateTransform(positionedObject.X, positionedObject.Y);

                // If Object is rotated Push Rotate Transformation
                if (positionedObject.Rotation != 0)
                {
                    engine.PushRotateTransform(positionedObject.Rotation, positionedObject.RotationPinX, positionedObject.RotationPinY);
                }

                // If Object is mirrored Push flip transformation
                if (positionedObject is IScreenObjectMirror mirrorObject && mirrorObject.Mirror)
                {
                    // Mirroring pushes two transforms, a translate by Width and an x-scale of -1,
                    // which is why two pops follow further down.
                    engine.PushTranslateTransform(positionedObject.Width, 0);
                    engine.PushScaleTransform(-1, 1);
                }


            }

                
            // Draw an empty developer indicator rectangle if specified on the widget
            var iDesignBackground = screenObject as IScreenDesignerBackground;
            // The rectangle is drawn before the clip is pushed and is sized to DrawingSize. It
            // appears only while the object reports IsEmpty.
            if (iDesignBackground != null && iDesignBackground.IsEmpty)
            {
                DrawDefaultBackground(iDesignBackground.EmptyColor, 0, 0, iDesignBackground.DrawingSize.Width, iDesignBackground.DrawingSize.Height);
            }

            // Clip contents to widget drawing size
            if (container != null && container.Clip)
            {
                // The clip is popped only after all three child lists have drawn, so the children
                // are clipped to this box too.
                engine.PushClip(0, 0, container.DrawingSize.Width, container.DrawingSize.Height);
            }

            // Render the contents of the current object
            if (positionedObject != null)
            {
                var smartObject = (positionedObject as ISmartObject);

                if (smartObject != null)
                {
                    // Selector ids are set first so that the DrawPrimitives call just below
                    // already uses the current selection.
                    ProcessSmartObjects(smartObject);
                }

                DrawPrimitives(positionedObject);
            }

            // Recursively render containers
            if (container != null)
            {
                // The drawing order is Background, then Children, then Foreground. Children pass
                // isRoot false, so each one is offset by its own position inside the parent.
                foreach (ScreenObject childWidget in container.Background)
                {
                    DrawObject(childWidget);
                }

                foreach (ScreenObject childWidget in container.Children)
                {
                    DrawObject(childWidget);
                }

                foreach (ScreenObject childWidget in container.Foreground)
                {
                    DrawObject(childWidget);
                }
                if (container != null && container.Clip)
                {
                    engine.PopClip();
                }
            }
            else
            {
                var singleContainer = (screenObject as ISingleScreenObjectContainer);
                if (singleContainer != null)
                {
                    // The single contained object is drawn as a root, so its own X and Y cancel
                    // out and it sits at the wrapper's origin.
                    DrawObject(singleContainer.ContainedPositionedObject, false, true);
                }
            }

            if (positionedObject != null)
            {
                // If Object is mirrored Pop flip transformations
                if (positionedObject is IScreenObjectMirror mirrorObjet && mirrorObjet.Mirror)
                {
                    engine.PopTransform();
                    engine.PopTransform();
                }

                if (positionedObject.Rotation != 0)
                {
                    engine.PopTransform();
                }

                // Translate back to original position
                engine.PopTransform();
                if (isRoot)
                {
                    // Reset Drawing Cursor back to top
                    engine.PopTransform();
                }
            }
        }

        /// <summary>
        /// With ShowTouched set, only primitives whose TouchMode includes Touched are drawn;
        /// otherwise only those including NotTouched are drawn. A primitive carrying both flags
        /// draws in either state.
        /// </summary>
        private void DrawPrimitives(PositionedObject po)
        {
            foreach (ScreenPrimitive primitive in po.Primitives)
            {
                if (po.ShowTouched && primitive.TouchMode.HasFlag(DrawingMode.Touched) ||
                    !po.ShowTouched && primitive.TouchMode.HasFlag(DrawingMode.NotTouched))
                {
                    primitive.Draw(engine, DrawingMode);
                }
            }
        }

        /// <summary>
        /// Copies CurrentSelectorID into image, path and text primitives whose DrawingMode matches
        /// the current mode. Other primitive types and modes keep their existing id.
        /// </summary>
        private void ProcessSmartObjects(ISmartObject so)
        {
            foreach (ScreenPrimitive primitive in so.Primitives)
            {
                if (primitive.DrawingMode == DrawingMode)
                {
                    if (primitive is ImagePrimitive)
                    {
                        ((ImagePrimitive)primitive).RuntimeSelectorID = so.CurrentSelectorID;
                    }

                    if (primitive is PathPrimitive)
                    {
                        ((PathPrimitive)primitive).RuntimeSelectorID = so.CurrentSelectorID;
                    }

                    if (primitive is TextPrimitive)
                    {
                        ((TextPrimitive)primitive).RuntimeSelectorID = so.CurrentSelectorID;
                    }
                }
            }
        }

        private void DrawDefaultBackground(Color color, double x, double y, double width, double height)
        {
            var rect = new DrawingRect(x, y, width, height);
            var brush = engine.CreateDrawingBrush(color);
            engine.DrawRectangle(brush, null, rect);
        }

        /// <summary>
        /// Disposing the service also disposes the engine when the engine implements IDisposable,
        /// so the engine is not reusable afterwards.
        /// </summary>
        public void Dispose()
        {
            var disposable = engine as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
   
    }
}
