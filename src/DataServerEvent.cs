/*
 * Holds one server event: its ID, name, start and end times kept as raw strings, app ID and reward
 * list. Parse fills these fields from a JSON object and builds one Reward per compList entry.
 */
using System.Collections.Generic;
using UnityEngine;
using SA.Common.Pattern;
using Day7SDK;

public class DataServerEvent
{
		public string evtId;
		public string evtName;
		public string evtStartTime;
		public string evtEndTime;
		public string appId;
		public Reward[] compList;

		public class Reward
		{
				public int compIdx;
				public int compCnt;
				public string compDesc;

				public void Parse(JSONObject json)
				{
						compIdx = (int)json["compIdx"].n;
						compCnt = (int)json["compCnt"].n;
						compDesc = json["compDesc"].str;
				}
		}

		public void Parse(JSONObject json)
		{
				evtId = json["evtId"].str;
				evtName = json["evtName"].str;
				evtStartTime = json["evtStartTime"].str;
				evtEndTime = json["evtEndTime"].str;
				appId = json["appId"].str;

				// compList must be a JSON array; its length sets the size of the reward array.
				List<JSONObject> list = json["compList"].list;
				compList = new Reward[list.Count];
		
				for(int i = 0; i < list.Count; i++)
				{
						compList[i] = new Reward();
						compList[i].Parse(list[i]);
				}
		}


}
