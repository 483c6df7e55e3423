/*
 * A MonoBehaviour layer linked to a parent scene; EndLayer asks that scene to remove it, then
 * clears the link so repeat calls do nothing.
 */
using UnityEngine;
public class BCLayer :MonoBehaviour 
{
	private BCScene _parentScene;
	public BCScene parentScene
	{
		get
		{
			return _parentScene;
		}
		set
		{
			_parentScene=value;
		}
	}
	
	public int groupId;
	//是否可用手机返回键关闭界面
	public bool backKeyEnable=true;
	public virtual void StartLayer(){
		
	}
	public virtual void EndLayer(){
		if ( parentScene != null ){
			parentScene.RemoveLayer(this);
			parentScene = null;
		}
	}
}
