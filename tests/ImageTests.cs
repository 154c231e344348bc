/*
 * Tests BaseClass.Image's cropping, thumbnail and watermark routines on small PNGs painted pixel
 * by pixel in a TempFolder, then reads each output back as a bitmap. Outputs are JPEGs, so colour
 * checks go through Near, which lets each channel differ by less than 40. TextBounds finds where
 * watermark text landed: it takes the box around all dark pixels on a white picture.
 */
using System.Drawing;
using System.Drawing.Imaging;
using Xunit;

public class ImageTests : TempFolder
{
    /// <summary>Saves a picture of the given size whose pixels are coloured by paint(x, y).</summary>
    private string Picture(string name, int width, int height, System.Func<int, int, Color> paint)
    {
        // PNG keeps the painted colours exact, so only the routine under test can change them.
        string path = PathOf(name);
        using (Bitmap bitmap = new Bitmap(width, height))
        {
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    bitmap.SetPixel(x, y, paint(x, y));
                }
            }
            bitmap.Save(path, ImageFormat.Png);
        }
        return path;
    }

    /// <summary>
    /// A Bitmap made from a file keeps that file open while it lives. Copying it and disposing the
    /// loaded one frees the file, so TempFolder can delete it.
    /// </summary>
    private static Bitmap Load(string path)
    {
        using (Bitmap loaded = new Bitmap(path))
        {
            return new Bitmap(loaded);
        }
    }

    private static bool Near(Color c, int r, int g, int b)
    {
        return System.Math.Abs(c.R - r) < 40 && System.Math.Abs(c.G - g) < 40 && System.Math.Abs(c.B - b) < 40;
    }

    [Fact]
    public void ClearWater_DropsBottomRowsAsJpeg()
    {
        // Green top 30 rows, red bottom 20 of 50. ClearAlibabaImageWater is expected to drop those
        // 20 rows, giving 60x30 with green (0,128,0) left, to save as JPEG and to create the out
        // folder. Cutting 10 rows gives 60x40. Cutting all 50 rows fails, as does a missing source
        // file.
        string src = Picture("src.png", 60, 50, (x, y) => y < 30 ? Color.Green : Color.Red);
        Assert.True(BaseClass.Image.ClearAlibabaImageWater(src, PathOf("out/a.jpg")));
        using (Bitmap a = Load(PathOf("out/a.jpg")))
        {
            Assert.Equal(new Size(60, 30), a.Size);
            using (Image saved = Image.FromFile(PathOf("out/a.jpg")))
            {
                Assert.Equal(ImageFormat.Jpeg.Guid, saved.RawFormat.Guid);
            }
            Assert.True(Near(a.GetPixel(30, 25), 0, 128, 0));
        }
        Assert.True(BaseClass.Image.ClearImageWater(src, PathOf("b.jpg"), 10));
        using (Bitmap b = Load(PathOf("b.jpg")))
        {
            Assert.Equal(new Size(60, 40), b.Size);
        }
        Assert.False(BaseClass.Image.ClearImageWater(src, PathOf("c.jpg"), 50));
        Assert.False(BaseClass.Image.ClearAlibabaImageWater(PathOf("missing.png"), PathOf("d.jpg")));
    }

    [Fact]
    public void BuildThumb_FitsWithinBothRatios()
    {
        Size actual;
        string wide = Picture("wide.png", 100, 50, (x, y) => Color.Blue);
        // The smaller ratio wins: 20/100 = 0.2 turns 100x50 into 20x10, and 50x100 likewise
        // becomes 10x20. A missing source gives false and Size.Empty.
        Assert.True(BaseClass.Image.BuildThumb(wide, PathOf("w.jpg"), 80, new Size(20, 20), out actual));
        Assert.Equal(new Size(20, 10), actual);
        using (Bitmap w = Load(PathOf("w.jpg")))
        {
            Assert.Equal(actual, w.Size);
        }
        string tall = Picture("tall.png", 50, 100, (x, y) => Color.Blue);
        Assert.True(BaseClass.Image.BuildThumb(tall, PathOf("t.jpg"), 80, new Size(20, 20), out actual));
        Assert.Equal(new Size(10, 20), actual);
        Assert.False(BaseClass.Image.BuildThumb(PathOf("missing.png"), PathOf("m.jpg"), 80, new Size(20, 20), out actual));
        Assert.Equal(Size.Empty, actual);
    }

    [Fact]
    public void BuildThumb_CropsCentreToSize()
    {
        // Outer quarters red, middle half green: a square crop keeps only the green.
        string wide = Picture("wide.png", 100, 50, (x, y) => x < 25 || x >= 75 ? Color.Red : Color.Lime);
        // Keeping the full height, the 50-pixel-wide centre square of the source, x 25 to 74, is
        // exactly the green band. So green is expected even 2 or 3 pixels from either edge of the
        // 40x40 result. A target width of 0 makes the call fail.
        Assert.True(BaseClass.Image.BuildThumb(wide, PathOf("c.jpg"), 90, new Size(40, 40)));
        using (Bitmap c = Load(PathOf("c.jpg")))
        {
            Assert.Equal(new Size(40, 40), c.Size);
            Assert.True(Near(c.GetPixel(2, 20), 0, 255, 0));
            Assert.True(Near(c.GetPixel(37, 20), 0, 255, 0));
        }
        string tall = Picture("tall.png", 50, 100, (x, y) => y < 25 || y >= 75 ? Color.Red : Color.Lime);
        Assert.True(BaseClass.Image.BuildThumb(tall, PathOf("d.jpg"), 90, new Size(40, 40)));
        using (Bitmap d = Load(PathOf("d.jpg")))
        {
            Assert.True(Near(d.GetPixel(20, 2), 0, 255, 0));
        }
        Assert.False(BaseClass.Image.BuildThumb(wide, PathOf("e.jpg"), 90, new Size(0, 40)));
    }

    [Fact]
    public void SimpleWatermark_CentresMarkWithTransparencyAndText()
    {
        // The 40x40 mark centred on 200x100 covers x 80 to 119, with red at 90 to 109. The purple
        // expected at the centre is red blended about half with blue. (83,50) lies in the white
        // frame, which turns transparent, so it stays blue.
        string src = Picture("src.png", 200, 100, (x, y) => Color.FromArgb(0, 0, 255));
        // A red 20x20 mark in a white frame: the white becomes transparent.
        string mark = Picture("mark.png", 40, 40, (x, y) => x >= 10 && x < 30 && y >= 10 && y < 30 ? Color.Red : Color.White);
        using (Font font = new Font(FontFamily.GenericSansSerif, 12))
        {
            BaseClass.Image.SetImageWatermark(src, mark, PathOf("out.jpg"), "Mark", font, 50, 95);
        }
        using (Bitmap result = Load(PathOf("out.jpg")))
        {
            Assert.True(Near(result.GetPixel(100, 50), 128, 0, 128));
            Assert.True(Near(result.GetPixel(83, 50), 0, 0, 255));
            Assert.True(Near(result.GetPixel(10, 10), 0, 0, 255));
            // The blue picture and the purple mark have no pixels with both red and green above
            // 100. Any such pixel in this bottom strip must belong to the text.
            bool text = false;
            for (int x = 60; x < 140; x++)
            {
                for (int y = 80; y < 100; y++)
                {
                    text |= result.GetPixel(x, y).R > 100 && result.GetPixel(x, y).G > 100;
                }
            }
            Assert.True(text);
        }
    }

    private Rectangle TextBounds(byte position, int offset)
    {
        // The all-white mark is given white as its transparent colour, so only the black text can
        // darken the white picture. If nothing is dark, the bounds keep their starting values and
        // the rectangle comes out inverted.
        string src = Picture("white.png", 400, 300, (x, y) => Color.White);
        string mark = Picture("none.png", 4, 4, (x, y) => Color.White);
        string output = PathOf("text" + position + ".jpg");
        using (Font font = new Font(FontFamily.GenericSansSerif, 20))
        {
            BaseClass.Image.SetImageWatermark(src, mark, output, 95, 0, false, 255, Color.White, "Corner", Color.Black, font, 0, 0, position, offset, 255);
        }
        int left = 400, right = -1, top = 300, bottom = -1;
        using (Bitmap result = Load(output))
        {
            for (int x = 0; x < 400; x++)
            {
                for (int y = 0; y < 300; y++)
                {
                    if (result.GetPixel(x, y).R < 100)
                    {
                        left = System.Math.Min(left, x);
                        right = System.Math.Max(right, x);
                        top = System.Math.Min(top, y);
                        bottom = System.Math.Max(bottom, y);
                    }
                }
            }
        }
        return Rectangle.FromLTRB(left, top, right, bottom);
    }

    [Fact]
    public void FullWatermark_PlacesTextOnGrid()
    {
        // Position 8 with offset 10 is expected near the bottom right and 0 near the top left.
        // Position 4 is expected centred, with edge sums near 400 and 300, that is midpoints near
        // 200 and 150. This fits a 3x3 grid numbered row by row.
        Rectangle corner = TextBounds(8, 10);
        Assert.InRange(corner.Right, 360, 390);
        Assert.InRange(corner.Bottom, 260, 290);
        Rectangle topLeft = TextBounds(0, 10);
        Assert.InRange(topLeft.Left, 10, 25);
        Assert.InRange(topLeft.Top, 10, 30);
        Rectangle centre = TextBounds(4, 0);
        Assert.InRange(centre.Left + centre.Right, 380, 420);
        Assert.InRange(centre.Top + centre.Bottom, 280, 320);
    }

    [Fact]
    public void FullWatermark_TilesMarkAndDropsTransparentColour()
    {
        string src = Picture("src.png", 100, 100, (x, y) => Color.White);
        // A 20x20 mark: blue left half, green right half; green is made transparent.
        string mark = Picture("mark.png", 20, 20, (x, y) => x < 10 ? Color.Blue : Color.Lime);
        using (Font font = new Font(FontFamily.GenericSansSerif, 10))
        {
            // The single mark is expected centred: (100 − 20) / 2 puts it at x 40 to 59, blue to
            // 49, then transparent green, hence blue at 44 and white at 55. Tiling repeats it
            // every 20 pixels from the corner, so x 4 and 84 also land in blue halves.
            BaseClass.Image.SetImageWatermark(src, mark, PathOf("tile.jpg"), 95, 4, true, 255, Color.Lime, "", Color.Black, font, 0, 0, 0, 0, 255);
            BaseClass.Image.SetImageWatermark(src, mark, PathOf("one.jpg"), 95, 4, false, 255, Color.Lime, "", Color.Black, font, 0, 0, 0, 0, 255);
        }
        using (Bitmap tile = Load(PathOf("tile.jpg")))
        using (Bitmap one = Load(PathOf("one.jpg")))
        {
            Assert.True(Near(tile.GetPixel(44, 50), 0, 0, 255));
            Assert.True(Near(tile.GetPixel(55, 50), 255, 255, 255));
            Assert.True(Near(tile.GetPixel(4, 10), 0, 0, 255));
            Assert.True(Near(tile.GetPixel(84, 90), 0, 0, 255));
            Assert.True(Near(one.GetPixel(44, 50), 0, 0, 255));
            Assert.True(Near(one.GetPixel(4, 10), 255, 255, 255));
        }
    }

    [Fact]
    public void FullWatermark_InvertedShadowEffect()
    {
        string src = Picture("grey.png", 200, 100, (x, y) => Color.Gray);
        string mark = Picture("none.png", 4, 4, (x, y) => Color.White);
        using (Font font = new Font(FontFamily.GenericSansSerif, 24, FontStyle.Bold))
        {
            // The only difference between the two calls is the argument after the font, 0 or 2.
            // Cyan is the inverse of the red text. Finding cyan only in the second output shows
            // that 2 adds an inverted-colour shadow, which grey alone could not produce.
            BaseClass.Image.SetImageWatermark(src, mark, PathOf("none.jpg"), 95, 0, false, 255, Color.White, "WW", Color.Red, font, 0, 4, 4, 0, 255);
            BaseClass.Image.SetImageWatermark(src, mark, PathOf("shadow.jpg"), 95, 0, false, 255, Color.White, "WW", Color.Red, font, 2, 4, 4, 0, 255);
        }
        System.Func<string, bool> hasCyan = path =>
        {
            using (Bitmap result = Load(path))
            {
                for (int x = 0; x < 200; x++)
                {
                    for (int y = 0; y < 100; y++)
                    {
                        if (Near(result.GetPixel(x, y), 0, 255, 255)) { return true; }
                    }
                }
                return false;
            }
        };
        Assert.False(hasCyan(PathOf("none.jpg")));
        Assert.True(hasCyan(PathOf("shadow.jpg")));
    }
}
