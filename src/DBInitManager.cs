/*
 * Init runs four setup steps in a fixed order: unit, collect, quest, then area reward.
 */
using UnityEngine;

public class DBInitManager : Day7SDK.Singleton<DBInitManager>
{
    public void Init()
    {
        UnitInit();
        CollectInit();
        QuestInit();
        AreaRewardInit();
    }

    void UnitInit()
    {
    }

    void CollectInit()
    {
    }

    void AreaRewardInit()
    {

    }

    void QuestInit()
    {
    }
}
