/*
 * Holds the reward list parsed from a coupon server reply, one Reward per entry of its data array.
 */
using System.Collections.Generic;
using UnityEngine;
using Day7SDK;

public class CouponServerData
{
		public class Reward
		{
				public int compIdx { get; private set; }

				public int compCnt { get; private set; }

				public string compDesc { get; private set; }

				public Reward(int _compIdx, int _compCnt, string _compDes)
				{
						compIdx = _compIdx;
						compCnt = _compCnt;
						compDesc = _compDes;
				}

				/// <summary>
				/// Values are read as JSON numbers and cast to int, which drops any fraction, so
				/// 2.9 becomes 2.
				/// </summary>
				public Reward(JSONObject json)
				{
						compIdx = (int)json["compIdx"].n;
						compCnt = (int)json["compCnt"].n;
						compDesc = json["compDesc"].str;
				}
		}

		public Reward[] data;

		public CouponServerData(Reward[] _data)
		{
				data = _data;
		}

		public CouponServerData(JSONObject json)
		{
				// A reply without a data array leaves data null, which useCoupon treats as nothing
				// to redeem. An empty array gives a zero-length array instead.
				if(json["data"].list == null)
				{
						Debug.Log("CouponServerData json [data].list is null");
						data = null;
						return;
				}

				List<JSONObject> list = json["data"].list;
				
				data = new Reward[list.Count];
				for(int i = 0; i < list.Count; i++)
				{
						data[i] = new Reward(list[i]);
				}
		}
}
