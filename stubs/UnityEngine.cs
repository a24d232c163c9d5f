// A stand-in for the Unity engine, holding only the members that the library, its example and its
// tests call. Textures keep their pixels in memory, row 0 at the bottom, and Graphics.Blit samples
// them on the CPU; there is no GPU, no shader compiler and no texture pool.
using System;
using System.IO;

namespace UnityEngine
{
	public record struct Color(float r, float g, float b, float a);

	public record struct Rect(float x, float y, float width, float height);

	public enum TextureFormat { Alpha8, RGB24, RGBA32, ARGB32, DXT1, RGBAHalf, RGBAFloat }

	public enum RenderTextureFormat { ARGB32, Default }

	public enum RenderTextureReadWrite { Default, Linear }

	public enum FilterMode { Bilinear }

	public class Object
	{
		public string name { get; set; }
	}

	public class Texture : Object
	{
		internal Color[] pixels;

		public int width { get; private set; }

		public int height { get; private set; }

		public FilterMode filterMode { get; set; }

		internal Color this[int x, int y]
		{
			get => pixels[y * width + x];
			set => pixels[y * width + x] = value;
		}

		internal void SetSize(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}
	}

	public class Texture2D : Texture
	{
		public TextureFormat format { get; private set; }

		public bool isReadable { get; private set; } = true;

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			Reinitialize(width, height, textureFormat, mipChain);
		}

		/// <summary>
		/// hasMipMap is ignored here, so no texture in this stub gets mipmaps, unlike Unity.
		/// </summary>
		public void Reinitialize(int width, int height, TextureFormat format, bool hasMipMap)
		{
			SetSize(width, height);
			this.format = format;
		}

		public void ReadPixels(Rect source, int destX, int destY)
		{
			if (!isReadable)
			{
				throw new InvalidOperationException("Texture '" + name + "' is not readable.");
			}
			for (int y = 0; y < source.height; y++)
			{
				for (int x = 0; x < source.width; x++)
				{
					this[destX + x, destY + y] = RenderTexture.active[(int)source.x + x, (int)source.y + y];
				}
			}
		}

		/// <summary>
		/// Only the readability flag changes here, while Unity's Apply also uploads the pixels to
		/// the GPU and rebuilds mipmaps when asked.
		/// </summary>
		public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false)
		{
			isReadable &= !makeNoLongerReadable;
		}

		public Color[] GetPixels() => (Color[])pixels.Clone();

		public void SetPixels(Color[] colors) => colors.CopyTo(pixels, 0);
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite)
		{
			RenderTexture texture = new RenderTexture();
			texture.SetSize(width, height);
			return texture;
		}

		public static void ReleaseTemporary(RenderTexture temp)
		{
		}

		public void Create()
		{
		}

		public void DiscardContents() => Array.Clear(pixels);
	}

	public class Shader : Object
	{
		// Finds a shader declared in a .shader file beside the running program, as a built player holds them.
		public static Shader Find(string name)
		{
			foreach (string file in Directory.GetFiles(AppContext.BaseDirectory, "*.shader"))
			{
				if (File.ReadAllText(file).Contains("Shader \"" + name + "\""))
				{
					return new Shader { name = name };
				}
			}
			return null;
		}
	}

	public class Material : Object
	{
		/// <summary>
		/// The shader is dropped here, unlike Unity, where the material keeps it; Blit in this stub
		/// never reads a material anyway.
		/// </summary>
		public Material(Shader shader)
		{
		}
	}

	public static class Graphics
	{
		// Runs no shader: each pixel of dest samples source bilinearly, clamped at the edges.
		public static void Blit(Texture source, RenderTexture dest, Material mat = null, int pass = -1)
		{
			for (int y = 0; y < dest.height; y++)
			{
				float v = Math.Clamp((y + 0.5f) * source.height / dest.height - 0.5f, 0, source.height - 1);
				int y0 = (int)v, y1 = Math.Min(y0 + 1, source.height - 1);
				for (int x = 0; x < dest.width; x++)
				{
					float u = Math.Clamp((x + 0.5f) * source.width / dest.width - 0.5f, 0, source.width - 1);
					int x0 = (int)u, x1 = Math.Min(x0 + 1, source.width - 1);
					Color bottom = Lerp(source[x0, y0], source[x1, y0], u - x0);
					Color top = Lerp(source[x0, y1], source[x1, y1], u - x0);
					dest[x, y] = Lerp(bottom, top, v - y0);
				}
			}
		}

		static Color Lerp(Color a, Color b, float t)
		{
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}
	}

	public static class SystemInfo
	{
		/// <summary>
		/// Always true here, while Unity answers according to the graphics device.
		/// </summary>
		public static bool SupportsRenderTextureFormat(RenderTextureFormat format) => true;

		// A device that cannot hold DXT1.
		public static bool SupportsTextureFormat(TextureFormat format) => format != TextureFormat.DXT1;
	}

	public static class Application
	{
		// A running player.
		public static bool isEditor => false;

		public static bool isPlaying => true;
	}

	public static class Debug
	{
		public static void LogError(object message) => Console.Error.WriteLine(message);

		public static void LogWarning(object message) => Console.Error.WriteLine(message);
	}
}
