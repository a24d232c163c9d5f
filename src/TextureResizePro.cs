/*
 * Resizes a Texture2D on the GPU by blitting it into a temporary RenderTexture of the target size
 * and reading the pixels back. One ResizePro overload rewrites the source texture in place; the
 * other leaves it untouched and outputs a new texture. Both overloads share the same sequence: get
 * a temporary RenderTexture, make it active, blit, read back, restore the active target and
 * release. Blit uses a material that is created once and cached in a static field.
 */
using UnityEngine;


namespace VacuumShaders.TextureExtensions
{
	public static class TextureResizePro 
	{		
		static string blitCopyShader = "Hidden/VacuumShaders/ResizePro/BlitCopy";

		static Material blitCopyMat;


		public static void ResizePro (this Texture2D texture, int width, int height, bool hasMipMap = true, bool linear = false)
		{		
			#region Pre-checks 
			// A null texture is only logged and the method returns with nothing changed; the next
			// two checks return the same way.
			if (texture == null)
			{
				Debug.LogError("ResizePro: Texture is null.");
				return;
			}

			if (texture.format == TextureFormat.RGBA32 || texture.format == TextureFormat.ARGB32 || texture.format == TextureFormat.RGB24 ||
				texture.format == TextureFormat.RGBAHalf || texture.format == TextureFormat.RGBAFloat)
			{
				//OK
			}
			else
			{
				Debug.LogError("ResizePro: Can not resize (" + texture.name + ") to a compressed texture format (" + texture.format + "), needs to be uncompressed: RGBA32, ARGB32, RGB24, RGBAFloat or RGBAHalf.");
				return;
			}

			if(!texture.isReadable)
			{					
				Debug.LogError("Texture (" + texture.name + ") is not Read/Write enabled and can not be resized.");
				return;
			}	
				
			// Sizes below one are clamped rather than rejected, so a width of 0 or -5 becomes a
			// 1-pixel width.
			if(width < 1)
			{
				width = 1;
			}
				
			if(height < 1)
			{
				height = 1;
			}
				
			#endregion
				
				
			// The temporary target uses ARGB32 when the device supports it, whatever the source
			// format; otherwise it falls back to the default format.
			RenderTextureFormat renderTextureFormat = SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGB32) ? RenderTextureFormat.ARGB32 : RenderTextureFormat.Default;
			RenderTexture renderTexture = RenderTexture.GetTemporary(width, height, 0, renderTextureFormat, linear ? RenderTextureReadWrite.Linear : RenderTextureReadWrite.Default);
			renderTexture.Create();
			RenderTexture prev = RenderTexture.active;
			RenderTexture.active = renderTexture;
			if(Application.isEditor)
			{
				renderTexture.DiscardContents();
			}

			// The blit must run before Reinitialize, because it samples the texture's original
			// pixels at the old size.
			Blit(texture, renderTexture);
				
			// Resizes the texture in place and keeps its format; its old pixel data is not used
			// after this.
			texture.Reinitialize(width, height, texture.format, hasMipMap);
				
			texture.filterMode = FilterMode.Bilinear;
				
			try
			{
				// ReadPixels copies from RenderTexture.active, which holds the scaled image
				// because the target was made active above.
				texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
				texture.Apply();
			}
			catch
			{
				Debug.LogError("Texture (" + texture.name + ") is not Read/Write enabled and can not be resized.");
			}
				
			// The previous active target is restored only in play mode; otherwise the active
			// target is cleared to null.
			RenderTexture.active = Application.isPlaying ? prev : null;
			RenderTexture.ReleaseTemporary(renderTexture);
		}

		

		public static void ResizePro (this Texture2D texture, int width, int height, out Texture2D dstTexture, TextureFormat textureFormat = TextureFormat.ARGB32, bool hasMipMap = true, bool linear = false)
		{
			#region Pre-checks 
			if (texture == null)
			{
				dstTexture = null;
				Debug.LogError("ResizePro: Texture is null.");
				return;
			}

			if(width < 1)
			{
				width = 1;
			}
			
			if(height < 1)
			{
				height = 1;
			}
			
			#endregion
			
			
			RenderTextureFormat renderTextureFormat = SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGB32) ? RenderTextureFormat.ARGB32 : RenderTextureFormat.Default;
			RenderTexture renderTexture = RenderTexture.GetTemporary(width, height, 0, renderTextureFormat, linear ? RenderTextureReadWrite.Linear : RenderTextureReadWrite.Default);
			renderTexture.Create();
			RenderTexture prev = RenderTexture.active;
			RenderTexture.active = renderTexture;
			if(Application.isEditor)
			{
				renderTexture.DiscardContents();
			}
			
			Blit(texture, renderTexture);
			
			
			
			#region SupportsTextureFormat

			// Formats the device cannot use, and supported but unlisted formats, both fall back to
			// ARGB32 with a warning; for example, a request for DXT1 yields an ARGB32 texture.
			if(!SystemInfo.SupportsTextureFormat(textureFormat))
			{
				Debug.LogWarning("ResizePro: Unsupported texture format (" + textureFormat +")." );
				textureFormat = TextureFormat.ARGB32;
			}
			else
			{
				if(textureFormat == TextureFormat.RGBA32 || textureFormat == TextureFormat.ARGB32 || textureFormat == TextureFormat.RGB24 ||
				   textureFormat == TextureFormat.RGBAHalf || textureFormat == TextureFormat.RGBAFloat)
				{
					//OK
				}
				else
				{
					Debug.LogWarning("ResizePro: Unsupported texture format (" + textureFormat +") - needs to be RGBA32, ARGB32, RGB24, RGBAFloat or RGBAHalf.");
					textureFormat = TextureFormat.ARGB32;
				}
			}

			#endregion
			
			
			// A new texture is created on every call and handed back through the out parameter.
			dstTexture = new Texture2D(width, height, textureFormat, hasMipMap);
			dstTexture.name = texture.name;	

			dstTexture.filterMode = FilterMode.Bilinear;
			dstTexture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
			
			dstTexture.Apply();
			
			RenderTexture.active = Application.isPlaying ? prev : null;
			RenderTexture.ReleaseTemporary(renderTexture);
		}
		
		
		public static void Blit (Texture source, RenderTexture dest)
		{
			Blit(source, dest, null, -1);
		}

		/// <summary>
		/// Passing no material selects the cached copy material; a pass of -1 makes Graphics.Blit
		/// draw every pass of a supplied material.
		/// </summary>
		public static void Blit (Texture source, RenderTexture dest, Material mat, int pass = - 1)
		{
			if(mat == null)
			{
				// If the shader cannot be found, the field stays null, so the lookup and its
				// warning repeat on every call and the plain Graphics.Blit is used.
				if (blitCopyMat == null)
				{
					Shader shader = Shader.Find(blitCopyShader);
					
					if (shader == null)
					{
						Debug.LogWarning("ResizePro: Missing shader '" + blitCopyShader + "'");
					}
					else
					{
						blitCopyMat = new Material(shader);	
					}
				}

				//Fail - old legacy blit
				if(blitCopyMat == null)
				{
					Graphics.Blit(source, dest);
				}
				//Blit with copy material - support for linear/sRGB
				else
				{
					Graphics.Blit(source, dest, blitCopyMat);
				}
			}
			else
			{
				Graphics.Blit(source, dest, mat, pass);
			}
		}
		
	}
}
