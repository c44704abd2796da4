using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Media.Imaging;
using dslrBooth.Core.Template;
using log4net;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using WriteableBitmap = System.Windows.Media.Imaging.WriteableBitmap;
using System.Windows.Threading;
using System.Windows;
using System.Windows.Media;
using Image = System.Windows.Controls.Image;
using System.Windows.Controls;

namespace dslrBooth.Core.Classes {
    public class GreenScreenHelper : IDisposable {
        public string BackgroundFile { get; set; }

        public string OverlaydFile { get; set; }

        Bitmap bitmapForeground;

        static GameWindow window = null;

        private Shader shader;

        public static string OpenGLVersionString { get; private set; }

        public static string OpenGLShadingLanguageVersionString { get; private set; }

        public static string OpenGLRendererString { get; private set; }

        public static string OpenGLExtensionsString { get; private set; }

        public bool Mirror { get; set; }

        public bool BackGroundIsLoaded { get; set; }

        public bool ForeGroundIsLoaded { get; set; }

        public bool BackGroundLoadRequest { get; set; }

        public bool ForeGroundLoadRequest { get; set; }

        public bool IsDisposed { get; private set; }

        public WriteableBitmap OverLay { get; set; }

        private uint FboHandle;

        /// <summary>
        /// Fragment shader: converts both the key colour and each pixel to Y/Cr/Cb with the weights
        /// shown and measures the Cr/Cb distance only, so brightness differences in the backdrop do
        /// not affect the key. Alpha ramps from 0 at distance thresholdSensitivity to 1 at
        /// thresholdSensitivity + smoothing; pixels near the key become transparent and RGB is kept
        /// unchanged.
        /// </summary>
        string fs =
        @"  
         uniform float thresholdSensitivity;
         uniform float smoothing;
         uniform vec3 colorToReplace;
         uniform sampler2D inputImageTextureForeground;
         //uniform sampler2D inputImageTextureBackground;

         void main()
         {
             vec4 textureColorForeground = texture2D(inputImageTextureForeground, gl_TexCoord[0].st);
             //vec4 textureColorBackground = texture2D(inputImageTextureBackground, gl_TexCoord[0].st);

             float maskY = 0.2989 * colorToReplace.r + 0.5866 * colorToReplace.g + 0.1145 * colorToReplace.b;
             float maskCr = 0.7132 * (colorToReplace.r - maskY);
             float maskCb = 0.5647 * (colorToReplace.b - maskY);
     
             float Y = 0.2989 * textureColorForeground.r + 0.5866 * textureColorForeground.g + 0.1145 * textureColorForeground.b;
             float Cr = 0.7132 * (textureColorForeground.r - Y);
             float Cb = 0.5647 * (textureColorForeground.b - Y);
     
             //float blendValue = 1.0 - smoothstep(thresholdSensitivity - smoothing, thresholdSensitivity , abs(Cr - maskCr) + abs(Cb - maskCb));
             float blendValue = smoothstep(thresholdSensitivity, thresholdSensitivity + smoothing, distance(vec2(Cr, Cb), vec2(maskCr, maskCb)));
         //    float blendValue = 1.0 - smoothstep(thresholdSensitivity, thresholdSensitivity + smoothing, distance(vec2(Cr, Cb), vec2(maskCr, maskCb)));
             textureColorForeground.a=blendValue;
             //gl_FragColor = mix(textureColorForeground, textureColorBackground, blendValue);
             gl_FragColor = textureColorForeground;
          }";

        static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private object _locker = new object();

        private int texture_foreground = -1, texture_background = -1;

        public int MaxWidth = 1800;

        public int MaxHeight = 1200;

        public int Width = 1800;

        public int Height = 1200;

        public GreenScreenHelper() {
        }

        public void SetBackground(string file) {
            if(IsDisposed) {
                return;
            }
            BackgroundFile = file;
            if(ForeGroundIsLoaded) {
                LoadBackground();
            }
        }

        public void SetOverlay(string file) {
            if(IsDisposed) {
                return;
            }
            OverlaydFile = file;
            OverLay = null;
        }

        public bool SetForeground(string file, RotateFlipType angle = RotateFlipType.RotateNoneFlipNone) {
            if(IsDisposed) {
                return false;
            }
            using(var bitmap = new Bitmap(file)) {
                return SetForeground(bitmap, angle);
            }
        }

        private bool LoadBackground() {
            return true;
        }

        /// <summary>
        /// Setting the foreground as a bitmap
        /// </summary>
        /// <param name="fgbitmap"></param>
        /// <param name="angle"></param>
        /// <returns></returns>
        public bool SetForeground(Bitmap fgbitmap, System.Drawing.RotateFlipType angle) {
            lock(_locker) {
                if(IsDisposed) {
                    return false;
                }
                // Clamps to MaxWidth x MaxHeight while keeping aspect: the longer side is capped
                // and the other derived. Example: 6000x4000 gives width 1800, height 1800*0.6667 =
                // 1200.
                int dHeight = Math.Min(MaxHeight, fgbitmap.Height);
                int dWidth = Math.Min(MaxWidth, fgbitmap.Width);

                double dbl_AspectRatio = Convert.ToDouble(fgbitmap.Height) / Convert.ToDouble(fgbitmap.Width);
                // A portrait image caps height; e.g. 4000x6000 gives height 1200 and width
                // 1200/1.5 = 800.
                if(fgbitmap.Height > fgbitmap.Width) {
                    dWidth = (int)(dHeight / dbl_AspectRatio);
                } else {
                    dHeight = (int)(dWidth * dbl_AspectRatio);
                }
                // A near-square landscape image is still too tall after that; its height is capped.
                if(dHeight > MaxHeight) {
                    dHeight = MaxHeight;
                    dWidth = (int)(dHeight / dbl_AspectRatio);
                }

                int dFixedWidth = dWidth;
                int dFixedHeight = dHeight;

                // width of texture has to be divisible by 4
                dFixedWidth = (dFixedWidth / 4) * 4;

                Bitmap resizedFgBitmap = fgbitmap.ResizeBitmap(dFixedWidth, dFixedHeight);
                if(angle != System.Drawing.RotateFlipType.RotateNoneFlipNone) {
                    resizedFgBitmap.RotateFlip(angle);
                }

                // Any size change drops the shader and textures through Reset so they are rebuilt
                // at the new size; an unchanged size keeps them.
                if(!ForeGroundIsLoaded || (resizedFgBitmap.Width != Width || resizedFgBitmap.Height != Height)) {
                    Reset();
                    // force initialize context
                    try {
                        if(!Init(resizedFgBitmap.Width, resizedFgBitmap.Height)) {
                            Log.Error("Could not initialize green screen. Possible memory issue.");
                            return false;
                        }
                    } catch(Exception ex) {
                        Log.Error("Unable to initialize green screen.", ex);
                    }
                }
                try {
                    bitmapForeground?.Dispose();
                    bitmapForeground = resizedFgBitmap;
                    ForeGroundLoadRequest = true;
                    ForeGroundIsLoaded = true;
                } catch(Exception ex) {
                    Log.Error("Unable to load foreground.", ex);
                }
            }
            return true;
        }

        /// <summary>
        /// Setting the foreground as a bitmapsource
        /// </summary>
        /// <param name="fgbitmap"></param>
        /// <param name="angle"></param>
        /// <returns></returns>
        public bool SetForeground(BitmapSource fgbitmap, int angle = 0) {
            lock(_locker) {
                try {
                    if(IsDisposed) {
                        return false;
                    }
                    // Same clamp and aspect rules as the Bitmap overload, working on pixel sizes.
                    int dHeight = Math.Min(MaxHeight, fgbitmap.PixelHeight);
                    int dWidth = Math.Min(MaxWidth, fgbitmap.PixelWidth);

                    double dbl_AspectRatio = Convert.ToDouble(fgbitmap.PixelHeight) / Convert.ToDouble(fgbitmap.PixelWidth);
                    if(fgbitmap.PixelHeight > fgbitmap.PixelWidth) {
                        dWidth = (int)(dHeight / dbl_AspectRatio);
                    } else {
                        dHeight = (int)(dWidth * dbl_AspectRatio);
                    }
                    if(dHeight > MaxHeight) {
                        dHeight = MaxHeight;
                        dWidth = (int)(dHeight / dbl_AspectRatio);
                    }

                    int dFixedWidth = dWidth;
                    int dFixedHeight = dHeight;
                    // width of texture has to be divisible by 4
                    dFixedWidth = (dFixedWidth / 4) * 4;

                    Log.Debug("Green Screen - SF2 Create Resized Image. dWidth: " + dFixedWidth + " dHeight: " + dFixedHeight);
                    BitmapSource resizedFGBitmap = fgbitmap.CreateResizedImage(dFixedWidth, dFixedHeight, 0, true);
                    if(angle != 0) {
                        resizedFGBitmap = resizedFGBitmap.RotateImage(angle);
                    }
                    resizedFGBitmap.Freeze();
                    Log.Debug("Green Screen - SF2 GS Init");
                    // Reinitialises on first load or when the final size differs from the current
                    // Width and Height.
                    if(!ForeGroundIsLoaded || resizedFGBitmap.PixelWidth != Width || resizedFGBitmap.PixelHeight != Height) {
                        Reset();
                        // force initialize context
                        try {
                            if(!Init(resizedFGBitmap.PixelWidth, resizedFGBitmap.PixelHeight)) {
                                Log.Error("Could not initialize green screen. Possible memory issue.");
                                return false;
                            }
                        } catch(Exception ex) {
                            Log.Error("Unable to initialize green screen.", ex);
                        }
                    }
                    // Converted to premultiplied BGRA before becoming a System.Drawing bitmap for
                    // upload.
                    bitmapForeground?.Dispose();
                    bitmapForeground = resizedFGBitmap.ConvertToFormat(PixelFormats.Pbgra32).GetBitmap();
                    ForeGroundLoadRequest = true;
                    ForeGroundIsLoaded = true;
                } catch(Exception ex) {
                    Log.Error("Unable to load foreground.", ex);
                }
                if(!BackGroundIsLoaded) {
                    if(!LoadBackground()) {
                        return false;
                    }
                }
            }
            return true;
        }

        private bool Init(int x, int y) {
            Width = x;
            Height = y;

            return true;
        }

        /// <summary>
        /// Returns -2 after disposal and 0 otherwise. Requires a foreground to be loaded, since the
        /// key colour is sampled from bitmapForeground. A fresh settings object replaces the old
        /// one, so earlier sensitivity and smoothing values are reset to their defaults.
        /// </summary>
        public int AutoKey() {
            if(IsDisposed) {
                return -2;
            }
            lock(_locker) {
                _greenScreenSettings = new GreenScreenSettings();
                _greenScreenSettings.Color = bitmapForeground.GetGreenKeyColor();
            }
            return 0;
        }

        GreenScreenSettings _greenScreenSettings = new GreenScreenSettings();

        public GreenScreenSettings GetSettings(bool blueBackground=false) {
           return _greenScreenSettings;
        }

        /// <summary>
        /// Copies only the three values; the caller's object is never kept, so later changes to it
        /// do not leak in.
        /// </summary>
        public void SetSettings(GreenScreenSettings settings) {
            if(IsDisposed) {
                return;
            }
            lock(_locker) {
                _greenScreenSettings.KeyColor = settings.KeyColor;
                _greenScreenSettings.Sensitivity = settings.Sensitivity;
                _greenScreenSettings.Smoothing = settings.Smoothing;
            }
        }

        /// <summary>
        /// Creates one shared hidden 100x100 window on first use and caches driver strings. Throws
        /// when the calling thread has no current context, so all GL work must stay on the thread
        /// that first ran this.
        /// </summary>
        public static void InitOpenGl() {
            if(GreenScreenHelper.window == null) {
                window = new GameWindow(100, 100);
                OpenGLVersionString = GL.GetString(StringName.Version);
                OpenGLShadingLanguageVersionString = GL.GetString(StringName.ShadingLanguageVersion);
                OpenGLRendererString = GL.GetString(StringName.Renderer);
                OpenGLExtensionsString = GL.GetString(StringName.Extensions);
            }
            if(GraphicsContext.CurrentContext == null) {
                throw new Exception("OpenGL code must be executed within the same thread that created the OpenGL GraphicsContext");
            }
        }

        public BitmapSource RemoveGreenScreen() {
            lock(_locker) {
                if(IsDisposed || !ForeGroundIsLoaded) {
                    return null;
                }
                InitOpenGl();
                
                // The shader is rebuilt lazily because Reset disposes it whenever the foreground
                // size changes.
                if (shader == null) {
                    shader = new Shader(fs, Shader.Type.Fragment);
                }
                // Uniforms are pushed on every call so SetSettings and AutoKey changes apply
                // without rebuilding the shader.
                shader.SetVariable("thresholdSensitivity", _greenScreenSettings.Sensitivity);
                shader.SetVariable("smoothing", _greenScreenSettings.Smoothing);
                shader.SetVariable("colorToReplace", _greenScreenSettings.Color);

                // A new framebuffer and render texture are created on every call and deleted
                // below, so Width and Height at call time set the output size; a size change needs
                // no FBO resize.
                GL.Ext.GenFramebuffers(1, out FboHandle);
                GL.Ext.BindFramebuffer(FramebufferTarget.FramebufferExt, FboHandle);

                var texture = GL.GenTexture();
                GL.BindTexture(TextureTarget.Texture2D, texture);

                // When defining the texture, we don't yet send any data since we'll render to it.
                GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgba8, Width, Height, 0, OpenTK.Graphics.OpenGL.PixelFormat.Rgba, PixelType.UnsignedByte, IntPtr.Zero);
                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int)TextureMinFilter.Linear);
                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (int)TextureMinFilter.Linear);

                Shader.Bind(shader);

                // The foreground texture is uploaded only when a new foreground was set; repeated
                // calls with new settings reuse it, bound again to unit 0 because the render
                // texture above took that unit.
                if(ForeGroundLoadRequest) {
                    if(texture_foreground > 0) {
                        GL.DeleteTextures(1, ref texture_foreground);
                    }
                    texture_foreground = LoadTexture(bitmapForeground);
                    BindTexture(ref texture_foreground, TextureUnit.Texture0, "inputImageTextureForeground");
                    ForeGroundLoadRequest = false;
                } else {
                    BindTexture(ref texture_foreground, TextureUnit.Texture0, "inputImageTextureForeground");
                }
                GL.Ext.FramebufferTexture2D(FramebufferTarget.FramebufferExt, FramebufferAttachment.ColorAttachment0Ext, TextureTarget.Texture2D, texture, 0);

                // render    
                GL.ClearColor(System.Drawing.Color.Transparent);
                GL.Enable(EnableCap.Texture2D);
                GL.Enable(EnableCap.Blend);
                GL.Hint(HintTarget.PerspectiveCorrectionHint, HintMode.Nicest);
                // The shader's colour and alpha are written unchanged, so the read-back is straight
                // ARGB rather than premultiplied with its alpha squared.
                GL.BlendFunc(BlendingFactorSrc.One, BlendingFactorDest.Zero);

                // draw
                GL.PushAttrib(AttribMask.ViewportBit);
                GL.Viewport(0, 0, Width, Height);
                GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
                GL.MatrixMode(MatrixMode.Modelview);
                GL.LoadIdentity();
                GL.Begin(PrimitiveType.Quads);
                // A full-viewport quad; texture V runs 0 at the bottom to 1 at the top, matching
                // the bottom-up row order that GrabScreenshot reads back.
                GL.TexCoord2(0f, 1f); GL.Vertex2(-1f, 1f);
                GL.TexCoord2(0f, 0f); GL.Vertex2(-1f, -1f);
                GL.TexCoord2(1f, 0f); GL.Vertex2(1f, -1f);
                GL.TexCoord2(1f, 1f); GL.Vertex2(1f, 1f);
                GL.End();
                GL.PopAttrib();

                GL.ReadBuffer(ReadBufferMode.Back);

                
                // Reads back while the framebuffer is still bound; the framebuffer is unbound only
                // after this call.
                var screenshot = GrabScreenshot();

                GL.DeleteTextures(1, ref texture);
                GL.Ext.BindFramebuffer(FramebufferTarget.FramebufferExt, 0);
                GL.Ext.DeleteFramebuffer(FboHandle);
                var ret = screenshot.ToBitmapSource();
                ret.Freeze();
                screenshot.Dispose();
                return ret;
            }
        }

        public BitmapSource AddBackgroundAndOverlayToChromakeyedPhoto(GreenScreenBackground backgroundSet, BitmapSource transparentPhotoBitmap) {
            {
                
                BitmapImage background = WpfImageUtility.ToBitmapImageNoWait(backgroundSet.BackGroundFile, 0, false);
                int finalWidth = transparentPhotoBitmap.PixelWidth;
                // Output width equals the keyed photo width and the height follows the background
                // aspect; e.g. photo 1800 wide and background 3000x2000 gives 1800x1200, scale
                // 0.6.
                int finalHeight = (int)(transparentPhotoBitmap.PixelWidth * ((double)background.PixelHeight / background.PixelWidth));
                double scalex = (double)finalWidth / background.PixelWidth;
                double scaley = (double)finalHeight / background.PixelHeight;
                double ratio = (double)transparentPhotoBitmap.PixelHeight / transparentPhotoBitmap.PixelWidth;
                Canvas finalImage = new Canvas() {
                    Width = finalWidth,
                    Height = finalHeight,
                    ClipToBounds = true,
                    SnapsToDevicePixels = true,
                };

                // Measure and Arrange give the off-screen canvas a real size before anything is
                // rendered from it.
                finalImage.UpdateLayout();
                var sz = new System.Windows.Size(finalWidth, finalHeight);
                finalImage.Measure(sz);
                finalImage.Arrange(new System.Windows.Rect(sz));

                // Z order: background 1, photo 2, overlay 3.
                ImageElement backgroundElement = new ImageElement() {
                    IsIndesign = false,
                    Parent = new Template.Template() {
                        Width = finalWidth,
                        Height = finalHeight
                    },
                    KeepAspect = false,
                    Top = 0,
                    Left = 0,
                    Width = finalWidth,
                    Height = finalHeight,
                    ZIndex = 1,
                    BitmapImage = background
                };
                finalImage.Children.Add(backgroundElement.Control);
                finalImage.UpdateLayout();

                ImageElement chromakeyedPhotoElement = new ImageElement() {
                    IsIndesign = false,
                    AllowOverFlow = true,
                    Parent = new Template.Template() {
                        Width = finalWidth,
                        Height = finalHeight
                    },
                    KeepAspect = false,
                    Top = (int) (backgroundSet.Top * scaley),
                    Left = (int) (backgroundSet.Left * scalex),
                    Width = (int) (backgroundSet.Width == 0 ? finalWidth : backgroundSet.Width * scalex),
                    Height = (int) (backgroundSet.Height == 0 ? finalWidth * ratio : backgroundSet.Width * scalex * ratio),
                    ZIndex = 2,
                    BitmapImage = transparentPhotoBitmap
                };
                chromakeyedPhotoElement.KeepAspect = true; // maintain photo aspect ratio
                finalImage.Children.Add(chromakeyedPhotoElement.Control);
                finalImage.UpdateLayout();

                BitmapImage overlay = WpfImageUtility.ToBitmapImageNoWait(backgroundSet.OverlayFile, 0, false);


                ImageElement overlayElement = null;
                // The overlay is added only when its file exists; otherwise overlayElement stays
                // null and is passed on as null below.
                if(File.Exists(backgroundSet.OverlayFile)) {
                    overlayElement = new ImageElement() {
                        IsIndesign = false,
                        Parent = new Template.Template() {
                            Width = finalWidth,
                            Height = finalHeight
                        },
                        KeepAspect = false,
                        Top = 0,
                        Left = 0,
                        Width = finalWidth,
                        Height = finalHeight,
                        ZIndex = 3,
                        BitmapImage = overlay
                    };
                    finalImage.Children.Add(overlayElement.Control);
                }

                Settings.Instance.ReloadLatestFromDisk();
                finalImage.UpdateLayout();
                BitmapSource ret = finalImage.SaveImageSource(finalWidth, finalHeight);
                // The children are cleared after rendering so the images can be released and their
                // files unlocked.
                finalImage.Children.Clear();
                finalImage.UpdateLayout();
                finalImage = null;

                // release disk locks
                TemplateManager.FreeResources(backgroundElement);
                TemplateManager.FreeResources(chromakeyedPhotoElement);
                TemplateManager.FreeResources(overlayElement);
                return ret;
            }
        }

        public Bitmap GrabScreenshot() {
            if(GraphicsContext.CurrentContext == null) {
                throw new GraphicsContextMissingException();
            }

            Bitmap bmp = new Bitmap(Width, Height);
            BitmapData data =
                bmp.LockBits(new System.Drawing.Rectangle(0, 0, Width, Height), ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            // Reads BGRA bytes straight into the 32bpp ARGB bitmap, whose little-endian memory
            // layout is B,G,R,A, so no channel swap is needed. Width and Height must match the
            // rendered size or the read overruns or truncates.
            GL.ReadPixels(0, 0, Width, Height, OpenTK.Graphics.OpenGL.PixelFormat.Bgra, PixelType.UnsignedByte, data.Scan0);

            bmp.UnlockBits(data);

            return bmp;
        }

        private int LoadTexture(Bitmap bitmap) {
            try {
                int texture;
                
                GL.GenTextures(1, out texture);
                GL.BindTexture(TextureTarget.Texture2D, texture);


                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int)TextureMinFilter.Linear);
                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (int)TextureMinFilter.Linear);

                // Locked as 32bpp ARGB so the bytes arrive as BGRA, matching the upload format.
                BitmapData bitmapdata = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadOnly,
                    System.Drawing.Imaging.PixelFormat.Format32bppArgb);

                Renderer.Call(() => GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgba, bitmapdata.Width, bitmapdata.Height, 0,
                    OpenTK.Graphics.OpenGL.PixelFormat.Bgra, PixelType.UnsignedByte, bitmapdata.Scan0));


                bitmap.UnlockBits(bitmapdata);
                return texture;
            } catch(Exception ex) {
                Console.WriteLine("Error creating new Texture:" + Environment.NewLine + ex.Message, "Error");
                return 0;
            }
        }

        /// <summary>
        /// Clears the loaded flags and frees GL objects, so this must run on the GL thread.
        /// texture_background is deleted but not set back to -1.
        /// </summary>
        public void Reset() {
            lock(_locker) {
                BackGroundIsLoaded = false;
                ForeGroundIsLoaded = false;
                if(shader != null) {
                    shader.Dispose();
                    shader = null;
                }
                if(texture_foreground != -1) {
                    GL.DeleteTextures(1, ref texture_foreground);
                    texture_foreground = -1;
                }
                if(texture_background != -1) {
                    GL.DeleteTextures(1, ref texture_background);
                }
            }
        }

        /// <summary>
        /// Marks the object disposed before freeing resources, so later calls return early.
        /// </summary>
        public void Dispose() {
            lock (_locker) {
                IsDisposed = true;
                Reset();
            }
        }

        void BindTexture(ref int textureId, TextureUnit textureUnit, string UniformName) {
            GL.UseProgram(shader.Program);
            GL.ActiveTexture(textureUnit);
            GL.BindTexture(TextureTarget.Texture2D, textureId);
            // The sampler uniform takes the unit index, e.g. Texture0 gives 0.
            GL.Uniform1(GL.GetUniformLocation(shader.Program, UniformName),
                (int)textureUnit - (int)TextureUnit.Texture0);
        }

        /// <summary>
        /// Needs both OpenGL 2.0 or later and framebuffer-object support; any exception, such as a
        /// missing context, gives false.
        /// </summary>
        public static bool IsOpenGLAvailableAndAtLeastVersion2() {
            try {
                InitOpenGl();
                if (!IsOpenGLRetrievedVersionAtLeast2()) return false;

                if (!OpenGLExtensionsString.Contains("GL_EXT_framebuffer_object")) return false;

                return true;
            } catch (Exception ex) {
                Log.Error("Unable to check OpenGL", ex);
                return false;
            }
        }

        public static bool IsOpenGLRetrievedVersionAtLeast2() {
            if (String.IsNullOrEmpty(OpenGLVersionString)) return false;

            // Expects the version string to start "major.minor", e.g. "4.6.0 ..." gives 4.6.
            var versionParts = OpenGLVersionString.Split('.');
            var majorVersion = Int32.Parse(versionParts[0]);
            // Only the digits of the minor part count, as in "3.1 Mesa 21.0".
            var minorVersion = Int32.Parse(new string(versionParts[1].TakeWhile(Char.IsDigit).ToArray()));
            if (new Version(majorVersion, minorVersion) < new Version(2, 0)) return false;

            return true;
        }

    }
}
