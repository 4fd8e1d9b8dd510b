// 替身：ZXing.Net 的 Unity 绑定（NuGet 上没有）。编码用真的 ZXing.Net，
// 渲染器把 BitMatrix 变成黑白 Color32 像素。
using UnityEngine;
using ZXing.Common;
using ZXing.Rendering;

namespace ZXing
{
	public class BarcodeWriter : BarcodeWriter<Color32[]>
	{
		public BarcodeWriter() { Renderer = new Color32Renderer(); }
	}

	public class Color32Renderer : IBarcodeRenderer<Color32[]>
	{
		public Color32[] Render(BitMatrix matrix, BarcodeFormat format, string content) { return Render(matrix, format, content, null); }

		public Color32[] Render(BitMatrix matrix, BarcodeFormat format, string content, EncodingOptions options)
		{
			Color32[] pixels = new Color32[matrix.Width * matrix.Height];
			for (int y = 0; y < matrix.Height; y++)
				for (int x = 0; x < matrix.Width; x++)
				{
					// Colors are fixed here; ZXing.Net's Unity renderer reads Foreground and
					// Background properties.
					byte c = matrix[x, y] ? (byte)0 : (byte)255;
					pixels[y * matrix.Width + x] = new Color32(c, c, c, 255);
				}
			return pixels;
		}
	}
}
