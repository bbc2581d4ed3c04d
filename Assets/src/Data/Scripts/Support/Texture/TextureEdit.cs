/*
 * CPU-side texture helpers. CopyTexture duplicates pixels into a new texture, and the scaling
 * methods resample with bilinear interpolation, either to explicit sizes or to the current screen
 * measured against a 640x960 base. Each result is a new texture that is filled with SetPixel or
 * SetPixels and uploaded with Apply.
 */
using UnityEngine;
using System;

public static class TextureEdit {
	
	private static float DefaultScreenWidth = 640f;
	private static float DefaultScreenHeight = 960f;
	
	public static Texture2D CopyTexture(Texture2D originalTexture)
	{
		TextureFormat format = originalTexture.format;
		
		// Keeps the source format and creates no mipmaps.
		return CopyTexture(originalTexture, format, false);
	}
	
	public static Texture2D CopyTexture(Texture2D originalTexture, TextureFormat format, bool mipmap)
	{
		Texture2D copyTexture = new Texture2D(originalTexture.width, originalTexture.height, format, mipmap);
		
		copyTexture.SetPixels(originalTexture.GetPixels());
		// Uploads the pixels; when mipmap is true, the mip chain is recalculated as well.
		copyTexture.Apply(mipmap);
		
		return copyTexture;
	}
	
	public static Texture2D ScaleToCurrentScreenSize(Texture2D tex)
	{
		// Returns null when the screen is exactly 640x960, so callers must treat null as nothing
		// to scale.
		if( Screen.width == DefaultScreenWidth && Screen.height == DefaultScreenHeight)
			return null;
		
		float ratioX = Screen.width / DefaultScreenWidth;
		float ratioY = Screen.height / DefaultScreenHeight;
		
		// Example: a 320x480 screen gives ratios of 0.5, so a 256x256 texture becomes 128x128.
		int newW = Convert.ToInt32(tex.width * ratioX);
		int newH = Convert.ToInt32(tex.height * ratioY);
		
		return Scale(tex, newW, newH, tex.filterMode);
	}
	
	public static Texture2D Scale(Texture2D tex, int width, int height, FilterMode mode)
    {
		return Scale(tex, width, height, mode, tex.format, false);
	}
	
	public static Texture2D Scale(Texture2D tex, int width, int height, FilterMode mode, TextureFormat format, bool mipmap)
    {
		if(!(format == TextureFormat.RGB24 
		|| format == TextureFormat.RGBA32
		|| format == TextureFormat.ARGB32
		|| format == TextureFormat.Alpha8))
		{
				throw new Exception("Texture format is not supported: " + format);
		}
		
		// The filter is forced to Bilinear, so every call ends up in ScaleBilinear whatever mode
		// is passed in.
		mode = FilterMode.Bilinear;
		
		Texture2D texScaled = null;
        switch (mode)
        {
        case FilterMode.Bilinear:
			texScaled = ScaleBilinear (tex, width, height, format, mipmap);
			break;
        default:
            throw new Exception ("Filter mode not implemented");
        }
		
		return texScaled;
	}
	
	
	public static Texture2D ScaleBilinear(Texture2D tex, int width, int height, TextureFormat format, bool mipmap)
	{
		Texture2D texScaled = new Texture2D(width, height, format, mipmap);
		
		float u, U, hfrac, vfrac;
		int t, v, S, T;
		
		Color c1 = new Color();
		Color c2 = new Color();
		Color c3 = new Color();
		Color c4 = new Color();
		
		float newPixelR, newPixelA;
		float reversedU, reverseV, topInterpolation, bottomInterpolation;
		
		// The number of source pixels per destination pixel: above 1 shrinks the texture and below
		// 1 enlarges it.
		float ratioX = (float)tex.width/(float)width;
		float ratioY = (float)tex.height/(float)height;
		
		for (int i = 0; i < width; i++) {
	        for (int j = 0; j < height; j++) 
			{
	            t = (int) Mathf.Floor(i * ratioX);
	            v = (int) Mathf.Floor(j * ratioY);
				
	            // S and T are the right and lower neighbours. They are clamped to the last column
	            // or row, so edge pixels blend with themselves.
	            S = t + 1;
	            if (S >= tex.width) {
	                S = t;
	            }
				
	            T = v + 1;
	            if (T >= tex.height) {
	                T = v;
	            }
				
	            // Example upscale with ratio 0.5: i=3 gives x=1.5, t=1, S=2 and u=0.5, an even
	            // blend of the two pixels. Example downscale with ratio 2: i=3 gives x=6 and u=0,
	            // so only pixel 6 is sampled and the pixels in between are skipped.
	            u = i * ratioX - t;    					//The x distance of i from t
	            vfrac = j * ratioY - v;    				//The y distance of j from v
				
	            hfrac = 1 - u;     						//The x distance of S from i
				
	            U = 1 - vfrac;     						//The y distance of T from j
				
	            c1 = tex.GetPixel(t, v);				//t,v
	            c2 = tex.GetPixel(S, v);				//S,v
	            c3 = tex.GetPixel(t, T);				//t,T
	            c4 = tex.GetPixel(S, T);				//S,T
				
				//Blue
				reversedU = hfrac*(c1.b) + u*(c2.b);
				reverseV = hfrac*(c3.b) + u*(c4.b);
				// Each channel blends horizontally within the two rows and then blends those
				// results vertically. Despite their names, bottomInterpolation holds blue and
				// topInterpolation holds green.
				bottomInterpolation = U*reversedU + vfrac*reverseV;
				
				//Green
				reversedU = hfrac*(c1.g) + u*(c2.g);
				reverseV = hfrac*(c3.g) + u*(c4.g);
				topInterpolation = U*reversedU + vfrac*reverseV;
				
				//Red
				reversedU = hfrac*(c1.r) + u*(c2.r);
				reverseV = hfrac*(c3.r) + u*(c4.r);
				newPixelR = U*reversedU + vfrac*reverseV;
				
				//ALpha
				reversedU = hfrac*(c1.a) + u*(c2.a);
				reverseV = hfrac*(c3.a) + u*(c4.a);
				newPixelA = U*reversedU + vfrac*reverseV;
				
				// Color takes its arguments in the order red, green, blue, alpha.
				Color newPixel = new Color(newPixelR, topInterpolation, bottomInterpolation, newPixelA);
				
	            texScaled.SetPixel(i, j, newPixel);
	        }
	    }
		texScaled.Apply(mipmap);
		
		return texScaled;
	}
}
