using UnityEngine;
using System.Collections.Generic;

public class BCScene : MonoBehaviour
{
	BCLayer mLayer;
	List<BCLayer> mWaitLayers = new List<BCLayer>();

	// Opens the layer, or keeps it waiting while another one is open.
	public void AddWaitLayer(BCLayer layer)
	{
		if (mLayer == null)
			OpenLayer(layer);
		else if (layer != mLayer && !mWaitLayers.Contains(layer))
			mWaitLayers.Add(layer);
	}

	public void RemoveLayer(BCLayer layer)
	{
		mWaitLayers.Remove(layer);
		if (layer != mLayer)
			return;

		mLayer = null;
		if (mWaitLayers.Count > 0)
		{
			BCLayer next = mWaitLayers[0];
			mWaitLayers.RemoveAt(0);
			OpenLayer(next);
		}
	}

	void OpenLayer(BCLayer layer)
	{
		mLayer = layer;
		layer.parentScene = this;
		layer.StartLayer();
	}

	public virtual void BackPressed()
	{
		if (mLayer != null && mLayer.backKeyEnable)
			mLayer.EndLayer();
	}
}
