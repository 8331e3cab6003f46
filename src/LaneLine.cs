/*
 * Draws the home map's grid as screen-space GL lines after the camera has rendered. Each frame it
 * reads the map origin, the cell counts and the cell size from Home.mHomeScirpt. Each grid line's
 * world endpoints are projected to the screen and then scaled into the 0..1 range that
 * GL.LoadOrtho expects.
 */
using UnityEngine;

public class LaneLine : MonoBehaviour 
{
	//划线的材质
	public Material mMaterial;

	void Awake () 
	{
		if(mMaterial == null)
		{
			Debug.LogError("LaneLine:OnPostRender mMaterial = null error !!!");
			return;
		}
	}

	//绘制线条最重要的就是OnPostRender
	void OnPostRender()
	{
		// LoadOrtho sets up a projection where 0..1 covers the screen, which is why DrawLine
		// divides pixel positions by the screen size.
		GL.LoadOrtho();
		// The pass must be set before GL.Begin, or the lines draw without this material.
		mMaterial.SetPass(0);
		GL.Begin(GL.LINES);

		float fWorldX	=	0;
		float fWorldZ	=	0;
		Vector3 vNew	=	new Vector3(0,0,0);
		Vector3 vOld	=	new Vector3(0,0,0);

		//列线条
		for(int j = 0;j <= Home.mHomeScirpt.mRowX;j++)
		{
			fWorldX = Home.mHomeScirpt.mMapBeginX;
			fWorldZ = Home.mHomeScirpt.mMapBeginZ - j*Home.mHomeScirpt.mAreaW;

			//将World坐标转换为屏幕坐标
			vOld = Camera.mainCamera.WorldToScreenPoint(new Vector3(fWorldX,1,fWorldZ));

			fWorldX = Home.mHomeScirpt.mMapBeginX + Home.mHomeScirpt.mRowX * Home.mHomeScirpt.mAreaW;
			//将World坐标转换为屏幕坐标
			vNew = Camera.mainCamera.WorldToScreenPoint(new Vector3(fWorldX,1,fWorldZ));
			DrawLine(vOld.x,vOld.y,vNew.x,vNew.y);
		}
		//行线条
		for(int j = 0;j <= Home.mHomeScirpt.mRowY;j++)
		{
			fWorldX = Home.mHomeScirpt.mMapBeginX + j*Home.mHomeScirpt.mAreaH;
			fWorldZ = Home.mHomeScirpt.mMapBeginZ;

			//将World坐标转换为屏幕坐标
			vOld = Camera.mainCamera.WorldToScreenPoint(new Vector3(fWorldX,1,fWorldZ));

			fWorldZ = Home.mHomeScirpt.mMapBeginZ - Home.mHomeScirpt.mRowY * Home.mHomeScirpt.mAreaH;
			//将World坐标转换为屏幕坐标
			vNew = Camera.mainCamera.WorldToScreenPoint(new Vector3(fWorldX,1,fWorldZ));
			
			DrawLine(vOld.x,vOld.y,vNew.x,vNew.y);
		}
		
		GL.End();
	}
	
	//根据坐标画线
	private void DrawLine(float x1,float y1,float x2,float y2)
	{
		// Converts pixels to the ortho range; for example, x1 = 480 on a 960-pixel-wide screen
		// becomes 0.5.
		float fLocalX1 = x1 / Screen.width;
		float fLocalY1 = y1 / Screen.height;
		float fLocalX2 = x2 / Screen.width;
		float fLocalY2 = y2 / Screen.height;

		// Two vertices per call form one segment in GL.LINES mode.
		GL.Vertex(new Vector3(fLocalX1,fLocalY1,0));
		GL.Vertex(new Vector3(fLocalX2,fLocalY2,0));
	}
}
