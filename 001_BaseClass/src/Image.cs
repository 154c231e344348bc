/*
 * Loads images through System.Drawing, reshapes or overlays them, and writes each result as JPEG
 * using the encoder from GetEncoderInfo("image/jpeg") and a quality setting from
 * GetImageCompressParam. The two bottom-strip methods copy the source minus its lowest rows. The
 * BuildThumb pair either scale the image to fit inside MaxSize or center-crop it to MaxSize's
 * aspect ratio and then scale it. The SetImageWatermark pair draw optional text on a 24bpp copy,
 * then blend a watermark image over a second copy, with one color remapped to transparent and
 * alpha scaled by a color matrix. The crop and thumbnail methods pass the output path to
 * IO.CheckSavePath before loading the source.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing;
namespace BaseClass
{
    /// <summary>
    /// 图像常规操作
    /// </summary>
    public class Image
    {
        /// <summary>
        /// 删除阿里巴巴图片水印
        /// </summary>
        public static bool ClearAlibabaImageWater(string SourceImagePath, string ThumbImagePath)
        {
            // Every failure is returned as false rather than thrown, including a missing file or a
            // source 20 or fewer pixels tall (the Bitmap constructor rejects a non-positive
            // height). The using blocks dispose all three GDI objects on both paths.
            try
            {
                IO.CheckSavePath(ThumbImagePath, true, true);
                using (System.Drawing.Image SourceImage = new System.Drawing.Bitmap(SourceImagePath))
                {
                    int destWidth = SourceImage.Width;
                    // Keeps the full width and drops the bottom 20 rows; for example, an 800x600
                    // source gives an 800x580 output.
                    int destHeight = SourceImage.Height - 20;
                    using (System.Drawing.Image destImage = new System.Drawing.Bitmap(destWidth, destHeight))
                    {

                        using (Graphics graphics = Graphics.FromImage(destImage))
                        {
                            // Source and destination rectangles are equal and anchored at the
                            // origin, so pixels are copied 1:1 with no scaling, and rows below
                            // destHeight are simply never drawn.
                            graphics.DrawImage(SourceImage, new Rectangle(0, 0, destWidth, destHeight), new Rectangle(0, 0, destWidth, destHeight), GraphicsUnit.Pixel);

                            ImageCodecInfo ImageCodecInfo = GetEncoderInfo("image/jpeg");
                            // Quality is fixed at 50 here, and the chosen codec makes the saved
                            // data JPEG whatever extension ThumbImagePath carries.
                            EncoderParameters param = GetImageCompressParam(50);
                            destImage.Save(ThumbImagePath, ImageCodecInfo, param);

                            return true;

                        }
                    }
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 删除图片水印
        /// </summary>
        public static bool ClearImageWater(string SourceImagePath, string ThumbImagePath, int iDelHeight)
        {
            // Same steps as the fixed-strip method above, but the number of removed bottom rows
            // comes from iDelHeight.
            try
            {
                IO.CheckSavePath(ThumbImagePath, true, true);
                using (System.Drawing.Image SourceImage = new System.Drawing.Bitmap(SourceImagePath))
                {
                    int destWidth = SourceImage.Width;
                    // An iDelHeight equal to or above the source height gives a non-positive
                    // height, which makes the Bitmap constructor throw and the method return
                    // false. A negative value makes the canvas taller than the source.
                    int destHeight = SourceImage.Height - iDelHeight;
                    using (System.Drawing.Image destImage = new System.Drawing.Bitmap(destWidth, destHeight))
                    {

                        using (Graphics graphics = Graphics.FromImage(destImage))
                        {
                            graphics.DrawImage(SourceImage, new Rectangle(0, 0, destWidth, destHeight), new Rectangle(0, 0, destWidth, destHeight), GraphicsUnit.Pixel);

                            ImageCodecInfo ImageCodecInfo = GetEncoderInfo("image/jpeg");
                            EncoderParameters param = GetImageCompressParam(50);
                            destImage.Save(ThumbImagePath, ImageCodecInfo, param);

                            return true;

                        }
                    }
                }
            }
            catch
            {
                return false;
            }
        }

        #region "按尺寸压缩图像"

        /// <summary>
        /// 以指定的尺寸等比压缩图像，压缩后的图像将置于Thumb
        /// </summary>
        /// <param name="SourceImagePath">源图像地址</param>
        /// <param name="ThumbImagePath">压缩后的图像地址</param>
        /// <param name="Quality">压缩后图像质量0-100</param>
        /// <param name="MaxSize">指定的压缩尺寸</param>
        /// <param name="ActualSize">返回压缩后的尺寸</param>
        /// <returns>是否成功</returns>
        public static bool BuildThumb(string SourceImagePath, string ThumbImagePath, int Quality, System.Drawing.Size MaxSize, out System.Drawing.Size ActualSize)
        {
            // Any exception yields false with ActualSize set to 0x0, and the bitmaps are disposed.
            Bitmap SourceImage = null;
            Bitmap TargetImage = null;
            try
            {
                IO.CheckSavePath(ThumbImagePath, true, true);
                SourceImage = new Bitmap(SourceImagePath);
                int Height = SourceImage.Height;
                int Width = SourceImage.Width;
                int BuildWidth = MaxSize.Width;
                int BuildHeight = MaxSize.Height;
                // Compares aspect ratios by cross-multiplying instead of dividing. If the source
                // is relatively wider than MaxSize, the width is pinned to MaxSize.Width and the
                // height is scaled; otherwise the height is pinned. For example, 1600x900 into
                // 400x400: 640000 > 360000, so BuildHeight = 900*400/1600 = 225, giving 400x225.
                if (Width * MaxSize.Height > Height * MaxSize.Width)
                {
                    // Integer division truncates, so a very thin source can yield 0 (10000x10 into
                    // 100x100 gives 10*100/10000 = 0). The Bitmap constructor then throws, and the
                    // catch returns false.
                    BuildHeight = Height * MaxSize.Width / Width;
                }
                else
                {
                    // Also taken when the ratios are equal, where the cross-multiplied equality
                    // makes BuildWidth come out exactly MaxSize.Width, so the result matches
                    // MaxSize.
                    BuildWidth = Width * MaxSize.Height / Height;
                }
                TargetImage = new Bitmap(BuildWidth, BuildHeight);
                Graphics g = Graphics.FromImage(TargetImage);
                // Drawing with a destination size scales the whole source into the target; this
                // overload crops nothing.
                g.DrawImage(SourceImage, 0, 0, BuildWidth, BuildHeight);
                g.Dispose();
                ImageCodecInfo ImageCodecInfo = GetEncoderInfo("image/jpeg");
                EncoderParameters param = GetImageCompressParam(Quality);
                TargetImage.Save(ThumbImagePath, ImageCodecInfo, param);
                SourceImage.Dispose();
                TargetImage.Dispose();
                // ActualSize reports the scaled dimensions, which fall short of MaxSize on one
                // axis unless the aspect ratios match.
                ActualSize = new System.Drawing.Size(BuildWidth, BuildHeight);
                return true;
            }
            catch
            {
                if (SourceImage != null) { SourceImage.Dispose(); }
                if (TargetImage != null) { TargetImage.Dispose(); }
                ActualSize = new System.Drawing.Size(0, 0);
                return false;
            }
        }

        /// <summary>
        /// 生成缩略图，多余部分裁剪
        /// </summary>
        /// <param name="SourceImagePath">要生成缩略图的原图片</param>
        /// <param name="ThumbImagePath">缩略图的名称(包括新的路径)</param>
        /// <param name="Quality">压缩比 0-100</param>
        /// <param name="MaxSize">生成缩略图的大小</param>
        /// <returns>是否成功</returns>
        public static bool BuildThumb(string SourceImagePath, string ThumbImagePath, int Quality, System.Drawing.Size MaxSize)
        {
            // A zero side returns false before the save path is checked or the source is opened.
            if (MaxSize.Width == 0 || MaxSize.Height == 0) { return false; }
            // This overload has no try/catch, so exceptions from loading, cloning or saving reach
            // the caller instead of becoming false.
            IO.CheckSavePath(ThumbImagePath, true, true);
            System.Drawing.Bitmap SourceImage = new System.Drawing.Bitmap(SourceImagePath);
            int Width = SourceImage.Width;
            int Height = SourceImage.Height;
            if (Width == 0 || Height == 0)
            {
                SourceImage.Dispose();
                return false;
            }
            int cutwidth, cutheight;
            System.Drawing.Rectangle SourceRectangle;
            // Cross-multiplied ratio test, true when MaxSize is relatively wider than the source.
            // In that case the full width is kept and a band Width*MaxH/MaxW tall is cut from the
            // vertical middle; otherwise a centered band Height*MaxW/MaxH wide is cut. For
            // example, 800x600 into 200x100: 120000 > 80000, cutheight = 400, rectangle (0, 100,
            // 800, 400).
            if (MaxSize.Width * Height > MaxSize.Height * Width)
            {
                cutheight = Width * MaxSize.Height / MaxSize.Width;
                SourceRectangle = new System.Drawing.Rectangle(0, (Height - cutheight) / 2, Width, cutheight);
            }
            else
            {
                cutwidth = Height * MaxSize.Width / MaxSize.Height;
                SourceRectangle = new System.Drawing.Rectangle((Width - cutwidth) / 2, 0, cutwidth, Height);
            }
            // Clone copies only the chosen band into a new 24bpp bitmap, which drops any alpha
            // channel; Clone throws if the rectangle falls outside the source.
            System.Drawing.Bitmap cliped = SourceImage.Clone(SourceRectangle, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            System.Drawing.Bitmap TargetImage = new System.Drawing.Bitmap(MaxSize.Width, MaxSize.Height);
            System.Drawing.Graphics gp = System.Drawing.Graphics.FromImage(TargetImage);
            // Stretching the band onto the MaxSize canvas keeps proportions, because the band
            // already has MaxSize's aspect ratio up to integer rounding.
            gp.DrawImage(cliped, 0, 0, MaxSize.Width, MaxSize.Height);
            gp.Dispose();
            ImageCodecInfo ImageCodecInfo = GetEncoderInfo("image/jpeg");
            EncoderParameters param = GetImageCompressParam(Quality);
            TargetImage.Save(ThumbImagePath, ImageCodecInfo, param);
            TargetImage.Dispose();
            cliped.Dispose();
            SourceImage.Dispose();
            return true;

        }

        /// <summary>
        /// 获取图片编码信息,image/bmp/image/jpeg image/gif image/tiff image/png
        /// </summary>
        public static ImageCodecInfo GetEncoderInfo(string ImageMimeType)
        {
            int i;
            ImageCodecInfo[] encoders;
            // Linear scan of the installed GDI+ encoders, comparing MimeType with a case-sensitive
            // ==, and returning the first match.
            encoders = ImageCodecInfo.GetImageEncoders();
            for (i = 0; i < encoders.Length; i++)
            {
                if (encoders[i].MimeType == ImageMimeType)
                {
                    return encoders[i];
                }
            }
            // Returned when no encoder has that MIME type; every caller in this class passes the
            // result straight to Image.Save.
            return null;
        }

       /// <summary>
       /// 设置图片压缩参数
       /// </summary>
       /// <param name="Quality">图片质量0-100</param>
       /// <returns>压缩参数</returns>
        public static EncoderParameters GetImageCompressParam(int Quality)
        {
            Encoder QualityEncoder = Encoder.Quality;
            // A one-slot parameter set that carries only Encoder.Quality.
            EncoderParameters param = new EncoderParameters(1);
            // The int argument binds to the long overload, so the quality is stored as a Long
            // value; it is not clamped to 0-100 here.
            EncoderParameter QualityEncoderParameter = new EncoderParameter(QualityEncoder, Quality);
            param.Param[0] = QualityEncoderParameter;
            return param;

        }
        #endregion

        #region "给图像加文字水印"
        /// <summary>
        /// 给图像加水印
        /// </summary>
        /// <param name="ImageSourcePath">源图像地址</param>
        /// <param name="ImageWaterPath">水印图像地址</param>
        /// <param name="ImageOutPath">输出图像地址</param>
        /// <param name="MarkText">文字水印，置空则不使用</param>
        /// <param name="MarkTextFont">文字水印的字体</param>
        /// <param name="Transparence">水印图透明度0-100</param>
        /// <param name="Quality">输出的图像质量0-100</param>
        public static void SetImageWatermark(string ImageSourcePath, string ImageWaterPath, string ImageOutPath, string MarkText, Font MarkTextFont, int Transparence, int Quality)
        {
            // Image.FromFile keeps the source file open until image is disposed near the end of
            // the method.
            System.Drawing.Image image = System.Drawing.Image.FromFile(ImageSourcePath);
            int Width = image.Width;
            int Height = image.Height;
            // Redraws the source onto a fresh 24bpp canvas so text can be drawn whatever the
            // source format; Graphics.FromImage cannot take an indexed-pixel image.
            Bitmap bitmap = new Bitmap(Width, Height, PixelFormat.Format24bppRgb);
            bitmap.SetResolution(72F, 72F);
            Graphics g = Graphics.FromImage(bitmap);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.DrawImage(image, new Rectangle(0, 0, Width, Height), 0, 0, Width, Height, GraphicsUnit.Pixel);
            // An empty or whitespace-only MarkText skips the text step; a null one throws at Trim.
            if (MarkText.Trim().Length > 0)
            {
                System.Drawing.SizeF TextSize = g.MeasureString(MarkText, MarkTextFont);
                // The text is centered on Width/2, because Center alignment anchors the point at
                // the text's middle, and its top sits half a text height above a margin of 5% of
                // the image height. For example, 800 high with 40px text: heightTmp = 40, y = 800
                // - 40 - 20 = 740.
                int heightTmp = (int)(Height * 0.05);
                float y = Height - heightTmp - TextSize.Height / 2;
                float x = Width / 2;
                System.Drawing.StringFormat StringFormat = new System.Drawing.StringFormat();
                //水平居中
                StringFormat.Alignment = System.Drawing.StringAlignment.Center;
                //文字背景
                System.Drawing.SolidBrush SolidBrushShadow = new System.Drawing.SolidBrush(Color.FromArgb(153, 0, 0, 0));
                // The shadow is drawn first, one pixel down-right, so the white text drawn next
                // covers it; both brushes use alpha 153, about 60% opacity.
                g.DrawString(MarkText, MarkTextFont, SolidBrushShadow, new PointF(x + 1, y + 1), StringFormat);
                //文字
                System.Drawing.SolidBrush SolidBrush = new System.Drawing.SolidBrush(Color.FromArgb(153, 255, 255, 255));
                g.DrawString(MarkText, MarkTextFont, SolidBrush, new PointF(x, y), StringFormat);
                SolidBrush.Dispose();
                SolidBrushShadow.Dispose();
            }
            System.Drawing.Image imgWatermark = new Bitmap(ImageWaterPath);
            int imgWatermarkWidth = imgWatermark.Width;
            int imgWatermarkHeight = imgWatermark.Height;
            // bmPhoto is a copy of the text-bearing canvas and receives the watermark; bitmap
            // itself is only disposed afterwards.
            Bitmap bmPhoto = new Bitmap(bitmap);
            // Replaces the fixed 72 DPI of the intermediate canvas with the source's own
            // resolution on the saved output.
            bmPhoto.SetResolution(image.HorizontalResolution, image.VerticalResolution);
            Graphics gWater = Graphics.FromImage(bmPhoto);
            ImageAttributes imageAttributes = new ImageAttributes();
            ColorMap colorMap = new ColorMap();
            // Pure opaque white pixels in the watermark become fully transparent, so a white
            // background around the mark disappears.
            colorMap.OldColor = System.Drawing.Color.FromArgb(255, 255, 255, 255);
            colorMap.NewColor = System.Drawing.Color.FromArgb(0, 0, 0, 0);
            ColorMap[] remapTable = { colorMap };
            imageAttributes.SetRemapTable(remapTable, ColorAdjustType.Bitmap);
            if (Transparence > 100)
            {
                Transparence = 100;
            }
            if (Transparence < 0)
            {
                Transparence = 0;
            }
            // Only the alpha cell of an otherwise identity matrix is scaled, so colors stay as
            // they are and each pixel's alpha is multiplied by Transparence/100. A value of 0
            // hides the mark, 100 leaves it unchanged, and 30 gives 0.3.
            float transparen = (Transparence / 100F);
            float[][] colorMatrixElements ={ 
                    new float[]{1.0f,  0.0f,  0.0f,  0.0f, 0.0f},
                    new float[]{0.0f,  1.0f,  0.0f,  0.0f, 0.0f},
                    new float[]{0.0f,  0.0f,  1.0f,  0.0f, 0.0f},
                    new float[]{0.0f,  0.0f,  0.0f,  transparen, 0.0f},
                    new float[]{0.0f,  0.0f,  0.0f,  0.0f, 1.0f}
                 };
            ColorMatrix colorMatrix = new ColorMatrix(colorMatrixElements);
            imageAttributes.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
            // Centered placement; a watermark larger than the image gets negative offsets and is
            // clipped on every side.
            int xPosOfWm = (Width - imgWatermarkWidth) / 2;
            int yPosOfWm = (Height - imgWatermarkHeight) / 2;
            gWater.DrawImage(imgWatermark, new Rectangle(xPosOfWm, yPosOfWm, imgWatermarkWidth, imgWatermarkHeight), 0, 0, imgWatermarkWidth, imgWatermarkHeight, GraphicsUnit.Pixel, imageAttributes);
            image.Dispose();
            // From here image and bmPhoto name the same bitmap, so the Save and both Dispose calls
            // below act on that one object.
            image = bmPhoto;
            bitmap.Dispose();
            g.Dispose();
            gWater.Dispose();
            ImageCodecInfo ImageCodecInfo = GetEncoderInfo("image/jpeg");
            EncoderParameters param = GetImageCompressParam(Quality);
            image.Save(ImageOutPath, ImageCodecInfo, param);
            image.Dispose();
            bmPhoto.Dispose();
            imgWatermark.Dispose();
        }
        #endregion

        #region "文字图片水印"
        /// <summary>
        /// 图片水印综合处理
        /// </summary>
        /// <param name="ImageSourcePath">源图像地址</param>
        /// <param name="ImageWaterPath">水印图像地址</param>
        /// <param name="ImageOutPath">输出图像地址</param>
        /// <param name="ImageOutQulity">输出图像质量</param>
        /// <param name="WaterPostion"> 
        /// 方位:
        ///    0  1  2
        ///    3  4  5
        ///    6  7  8
        /// </param>
        /// <param name="WaterTile">是否以图像作为打底水印平铺图</param>
        /// <param name="WaterTransparence">水印图透明度0-255</param>
        /// <param name="WaterTransparenceColor">要设置为透明的颜色</param>
        /// <param name="MarkText">文本水印</param>
        /// <param name="MarkTextColor">文本颜色32位带透明度颜色</param>
        /// <param name="MarkTextFont">文本字体</param>
        /// <param name="MarkTextEffect">文字渲染效果 0：无 1：偏白阴影 2：反色阴影</param>
        /// <param name="MarkTextEffectOffset">文字渲染效果偏移量</param>
        /// <param name="MarkTextPostion">
        ///    文字方位  0 1 2
        ///              3 4 5
        ///              6 7 8
        /// </param>
        /// <param name="MarkTextPostionOffset">文字偏移位置</param>
        /// <param name="MarkTextTransparence">文字透明度 0-255</param>
        public static void SetImageWatermark(string ImageSourcePath, string ImageWaterPath, string ImageOutPath, byte ImageOutQulity, byte WaterPostion, bool WaterTile, byte WaterTransparence, Color WaterTransparenceColor, string MarkText, Color MarkTextColor, Font MarkTextFont, byte MarkTextEffect, byte MarkTextEffectOffset, byte MarkTextPostion, int MarkTextPostionOffset, byte MarkTextTransparence)
        {
            // Same two-canvas flow as the overload above, but the text and watermark are placed on
            // a 3x3 grid, colors are configurable, and an optional shadow and optional tiling are
            // added.
            System.Drawing.Image image = System.Drawing.Image.FromFile(ImageSourcePath);
            int Width = image.Width;
            int Height = image.Height;
            Bitmap bitmap = new Bitmap(Width, Height, PixelFormat.Format24bppRgb);
            bitmap.SetResolution(72F, 72F);
            Graphics g = Graphics.FromImage(bitmap);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.DrawImage(image, new Rectangle(0, 0, Width, Height), 0, 0, Width, Height, GraphicsUnit.Pixel);
            if (MarkText.Trim().Length > 0)
            {
                System.Drawing.SizeF TextSize = g.MeasureString(MarkText, MarkTextFont);
                float x = 0;
                float y = 0;
                // Grid codes 0-2 are the top row, 3-5 the middle row and 6-8 the bottom row,
                // running left, center, right. MarkTextPostionOffset is a margin from the nearest
                // edges and is ignored on a centered axis, and any other code leaves the text at
                // (0,0). For example, code 8 on 1000x800 with 200x40 text and offset 10 gives x =
                // 790, y = 750.
                switch (MarkTextPostion)
                {
                    case 0:
                        x = MarkTextPostionOffset;
                        y = MarkTextPostionOffset;
                        break;
                    case 1:
                        // x is the text's left edge, as the Near alignment below draws it.
                        x = (Width - TextSize.Width) / 2;
                        y = MarkTextPostionOffset;
                        break;
                    case 2:
                        x = Width - TextSize.Width - MarkTextPostionOffset;
                        y = MarkTextPostionOffset;
                        break;
                    case 3:
                        x = MarkTextPostionOffset;
                        y = (Height - TextSize.Height) / 2;
                        break;
                    case 4:
                        x = (Width - TextSize.Width) / 2;
                        y = (Height - TextSize.Height) / 2;
                        break;
                    case 5:
                        x = Width - TextSize.Width - MarkTextPostionOffset;
                        y = (Height - TextSize.Height) / 2;
                        break;
                    case 6:
                        x = MarkTextPostionOffset;
                        y = Height - TextSize.Height - MarkTextPostionOffset;
                        break;
                    case 7:
                        x = (Width - TextSize.Width) / 2;
                        y = Height - TextSize.Height - MarkTextPostionOffset;
                        break;
                    case 8:
                        x = Width - TextSize.Width - MarkTextPostionOffset;
                        y = Height - TextSize.Height - MarkTextPostionOffset;
                        break;
                }
                System.Drawing.StringFormat StringFormat = new System.Drawing.StringFormat();
                StringFormat.Alignment = System.Drawing.StringAlignment.Near;
                // Effect 1 draws a white copy and effect 2 a copy in the inverted text color (255
                // minus each channel). Both are shifted down-right by MarkTextEffectOffset and
                // drawn before the main text so it lands on top; other nonzero values draw no
                // shadow.
                if (MarkTextEffect > 0)
                {
                    switch (MarkTextEffect)
                    {
                        case 1:
                            //阴影
                            System.Drawing.SolidBrush Shadow = new System.Drawing.SolidBrush(Color.FromArgb(MarkTextTransparence, 255, 255, 255));
                            g.DrawString(MarkText, MarkTextFont, Shadow, new PointF(x + MarkTextEffectOffset, y + MarkTextEffectOffset), StringFormat);
                            Shadow.Dispose();
                            break;
                        case 2:
                            System.Drawing.SolidBrush Shadow2 = new System.Drawing.SolidBrush(Color.FromArgb(MarkTextTransparence, 255 - MarkTextColor.R, 255 - MarkTextColor.G, 255 - MarkTextColor.B));
                            g.DrawString(MarkText, MarkTextFont, Shadow2, new PointF(x + MarkTextEffectOffset, y + MarkTextEffectOffset), StringFormat);
                            Shadow2.Dispose();
                            break;

                    }
                }
                //文字
                System.Drawing.SolidBrush SolidBrush = new System.Drawing.SolidBrush(Color.FromArgb(MarkTextTransparence, MarkTextColor));
                // Color.FromArgb(alpha, color) replaces MarkTextColor's own alpha with
                // MarkTextTransparence.
                g.DrawString(MarkText, MarkTextFont, SolidBrush, new PointF(x, y), StringFormat);
                SolidBrush.Dispose();
            }
            System.Drawing.Image imgWatermark = new Bitmap(ImageWaterPath);
            int imgWatermarkWidth = imgWatermark.Width;
            int imgWatermarkHeight = imgWatermark.Height;
            Bitmap bmPhoto = new Bitmap(bitmap);
            bmPhoto.SetResolution(image.HorizontalResolution, image.VerticalResolution);
            Graphics gWater = Graphics.FromImage(bmPhoto);
            ImageAttributes imageAttributes = new ImageAttributes();
            ColorMap colorMap = new ColorMap();
            // Only watermark pixels whose four channels all equal WaterTransparenceColor become
            // fully transparent.
            colorMap.OldColor = WaterTransparenceColor;
            colorMap.NewColor = System.Drawing.Color.FromArgb(0, 0, 0, 0);
            ColorMap[] remapTable = { colorMap };
            imageAttributes.SetRemapTable(remapTable, ColorAdjustType.Bitmap);
            if (WaterTransparence > 255)
            {
                WaterTransparence = 255;
            }
            if (WaterTransparence < 0)
            {
                WaterTransparence = 0;
            }
            // The alpha multiplier uses a 0-255 scale here, so 128 gives about 0.5.
            float transparen = (WaterTransparence / 255F);
            float[][] colorMatrixElements ={ 
                    new float[]{1.0f,  0.0f,  0.0f,  0.0f, 0.0f},
                    new float[]{0.0f,  1.0f,  0.0f,  0.0f, 0.0f},
                    new float[]{0.0f,  0.0f,  1.0f,  0.0f, 0.0f},
                    new float[]{0.0f,  0.0f,  0.0f,  transparen, 0.0f},
                    new float[]{0.0f,  0.0f,  0.0f,  0.0f, 1.0f}
                 };
            ColorMatrix colorMatrix = new ColorMatrix(colorMatrixElements);
            imageAttributes.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
            int xPosOfWm = 0;
            int yPosOfWm = 0;
            // The watermark uses the same grid but sits flush against the edges with no margin; an
            // unknown code leaves it at (0,0).
            switch (WaterPostion)
            {
                case 0:
                    xPosOfWm = 0;
                    yPosOfWm = 0;
                    break;
                case 1:
                    xPosOfWm = (Width - imgWatermarkWidth) / 2;
                    yPosOfWm = 0;
                    break;
                case 2:
                    xPosOfWm = Width - imgWatermarkWidth;
                    yPosOfWm = 0;
                    break;

                case 3:
                    xPosOfWm = 0;
                    yPosOfWm = (Height - imgWatermarkHeight) / 2;
                    break;
                case 4:
                    xPosOfWm = (Width - imgWatermarkWidth) / 2;
                    yPosOfWm = (Height - imgWatermarkHeight) / 2;
                    break;
                case 5:
                    xPosOfWm = (Width - imgWatermarkWidth);
                    yPosOfWm = (Height - imgWatermarkHeight) / 2;
                    break;

                case 6:
                    xPosOfWm = 0;
                    yPosOfWm = (Height - imgWatermarkHeight);
                    break;
                case 7:
                    xPosOfWm = (Width - imgWatermarkWidth) / 2;
                    yPosOfWm = (Height - imgWatermarkHeight);
                    break;
                case 8:
                    xPosOfWm = (Width - imgWatermarkWidth);
                    yPosOfWm = (Height - imgWatermarkHeight);
                    break;

            }
            gWater.DrawImage(imgWatermark, new Rectangle(xPosOfWm, yPosOfWm, imgWatermarkWidth, imgWatermarkHeight), 0, 0, imgWatermarkWidth, imgWatermarkHeight, GraphicsUnit.Pixel, imageAttributes);
            if (WaterTile)
            {
                int s_x = xPosOfWm;
                int s_y = yPosOfWm;
                // Steps back from the placed copy by whole watermark sizes until at or beyond the
                // top-left edge, so tiles line up with that copy. For example, width 1000 with a
                // 300-wide mark at code 8: xPosOfWm = 700, and s_x goes 400, 100, -200, so tiles
                // start at -200, 100, 400, 700.
                while (s_x > 0)
                {
                    s_x -= imgWatermarkWidth;
                }
                while (s_y > 0)
                {
                    s_y -= imgWatermarkHeight;
                }
                for (int x = s_x; x < Width; x += imgWatermarkWidth)
                {
                    for (int y = s_y; y < Height; y += imgWatermarkHeight)
                    {
                        // Skips the cell already drawn before tiling, so the placed copy is not
                        // blended twice.
                        if (x != xPosOfWm || y != yPosOfWm)
                        {
                            gWater.DrawImage(imgWatermark, new Rectangle(x, y, imgWatermarkWidth, imgWatermarkHeight), 0, 0, imgWatermarkWidth, imgWatermarkHeight, GraphicsUnit.Pixel, imageAttributes);
                        }
                    }
                }
            }
            image.Dispose();
            image = bmPhoto;
           
            bitmap.Dispose();
            g.Dispose();
            gWater.Dispose();
            ImageCodecInfo ImageCodecInfo = GetEncoderInfo("image/jpeg");
            // The byte quality widens to int, which GetImageCompressParam stores as a Long value.
            EncoderParameters param = GetImageCompressParam(ImageOutQulity);
            image.Save(ImageOutPath, ImageCodecInfo, param);
            image.Dispose();
            bmPhoto.Dispose();
            imgWatermark.Dispose();
        }
        #endregion
    }
}
