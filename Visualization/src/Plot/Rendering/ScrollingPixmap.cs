using SkiaSharp;
using System.Runtime.InteropServices;

namespace Visualization.Plot.Rendering;
public class ScrollingPixmap : SKPixmap
{
     /// <summary>
     /// The row where the next append is written, which is also the first row shown.
     /// </summary>
     int _offset;
    uint[] _circularPixelBuffer;
    GCHandle _pinnedBufferHandle;
    int _width;
    int _height;
    const int PixelBytes = 4;

    public ScrollingPixmap(int width, int height, SKColor? initColor)
    {
        if (width <= 0 || height <= 0)
            throw new ArgumentException("width and height need to be at least 1");
        _width = width;
        _height = height;
        uint usedInitColor = (uint)(initColor ?? SKColors.Transparent);
        // Two copies of each row let the visible window always be one contiguous block of the
        // buffer, so it never has to be moved.
        _circularPixelBuffer = Enumerable.Repeat(usedInitColor, width * height *2).ToArray(); // *2 for double buffering - only moves memory when full
        // The buffer is pinned because the pixmap keeps a raw pointer to it.
        _pinnedBufferHandle = GCHandle.Alloc(_circularPixelBuffer, GCHandleType.Pinned);
        UpdateHandle();

    }
    public void Append(uint[] pixels)
    {
        // Only whole rows may be appended.
        if (pixels.Length % Width != 0)
            throw new ArgumentException("The number of pixels to append is not a multiple of the pixmap's width");

        int rows = pixels.Length / Width;

        // Move the new pixels in the pixel array
        Array.Copy(pixels, 0, _circularPixelBuffer, _offset * Width, pixels.Length);

        // Copy the pixels a second time one height further on; rows that would run past the
        // buffer's end go to its start
        int secondCopyLength = Math.Min(pixels.Length, (Height - _offset) * Width);
        Array.Copy(pixels, 0, _circularPixelBuffer, (_offset + Height) * Width, secondCopyLength);
        Array.Copy(pixels, secondCopyLength, _circularPixelBuffer, 0, pixels.Length - secondCopyLength);

        // Update offset and handle wrap - around
        _offset = (_offset + rows) % Height;

        UpdateHandle();
    }

    // Point the pixmap at the current position (Handle + offset)
    void UpdateHandle()
    {
        SKImageInfo imageInfo = new SKImageInfo(_width, _height, SKColorType.Rgba8888);
        this.Reset(imageInfo, OffsetAddress(), imageInfo.RowBytes);
    }

    nint OffsetAddress()
    {
        // The offset is in rows and each pixel is 4 bytes: row 3 of width 100 starts 1200 bytes
        // in.
        return nint.Add(_pinnedBufferHandle.AddrOfPinnedObject(), _offset * Width * PixelBytes);
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        // The handle is freed after the base pixmap is released, so nothing still points into the
        // unpinned buffer; a repeated Dispose finds it freed already.
        if (_pinnedBufferHandle.IsAllocated)
            _pinnedBufferHandle.Free();
    }
}
