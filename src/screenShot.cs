/*
 * Renders the attached camera into an off-screen texture sized by the attached BoxCollider and
 * returns it as a texture or a sprite, in one path also writing a timestamped PNG under the
 * persistent data path. takeScreenShotTexture runs first in each path because it overwrites
 * resWidth and resHeight, which the sprite rectangle then uses. The camera is enabled only for the
 * render and disabled again afterwards.
 */
using System.IO;
using UnityEngine;

public class screenShot : MonoBehaviour 
{
	private bool takeHiResShot = false;
	private static string fName;
	private int resWidth = 2550;
	private int resHeight = 3300;
	
	
	public static string ScreenShotName( int width, int height ) 
	{
		return string.Format( "{0}/screen_{1}x{2}_{3}.png", Application.persistentDataPath, width, height, System.DateTime.Now.ToString( "yyyy-MM-dd_HH-mm-ss" ) );
	}

	public void TakeHiResShot()
	{
		takeHiResShot = true;
	}

	public Sprite takeScreenShotFile()
	{
		Texture2D image = takeScreenShotTexture();
		byte[] bytes = image.EncodeToPNG();
		string filename = ScreenShotName( resWidth, resHeight );       
		File.WriteAllBytes( filename, bytes );
		Debug.Log(filename);
        
		return Sprite.Create( image, new Rect(0, 0, resWidth, resHeight), new Vector2( 0.5f, 0.5f ) );
	}

	public Sprite takeScreenShotSprite() 
	{
		Texture2D image = takeScreenShotTexture();

		return Sprite.Create( image, new Rect(0, 0, resWidth, resHeight), new Vector2( 0.5f, 0.5f ) );
	}

	public Texture2D takeScreenShotTexture() {
		
	    Camera camera = GetComponent<Camera>();
	    BoxCollider colliderBox = GetComponent<BoxCollider>();
		// The resolution comes from the BoxCollider size, truncated to int, and the callers then
		// reuse these fields for their sprite rectangles.
		resWidth = (int)colliderBox.size.x;
		resHeight = (int)colliderBox.size.y;
		
		setCaremaSize(camera, resHeight);
		
		camera.enabled = true;
		
		RenderTexture rt = new RenderTexture(resWidth, resHeight, 24);
		camera.targetTexture = rt;
		Texture2D image = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
		
		camera.Render();
		
		RenderTexture.active = rt;
		image.ReadPixels( new Rect(0, 0, resWidth, resHeight), 0, 0 );
		
		camera.targetTexture = null;
		RenderTexture.active = null; 
		Destroy( rt );
		camera.enabled = false;
		
		image.Apply();


		
        return image;
	    
	}

	private void setCaremaSize(Camera cam, float boxYsize)
	{
		float sd_x = 1280.0f; 
		// Divides the box height by 1280; a box 640 high gives an orthographic size of 0.5.
		cam.orthographicSize = boxYsize / sd_x;
	}
}
