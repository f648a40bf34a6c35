// The comparisons the lists of the game are sorted by.
public static class CompareCmd
{
    public static int DoCompare(DataEndlessRankReward a, DataEndlessRankReward b)
    {
        return a.rankId.CompareTo(b.rankId);
    }

    public static int DoCompare(DataRookieGuide a, DataRookieGuide b)
    {
        return a.guideId.CompareTo(b.guideId);
    }

    public static int DoCompare(DataLevel a, DataLevel b)
    {
        return a.levelId.CompareTo(b.levelId);
    }

    public static int DoCompare(DataStartItem a, DataStartItem b)
    {
        return a.startItemId.CompareTo(b.startItemId);
    }

    // grow-up gifts by the level they ask for
    public static int DoCompareTencentPrivilege(DataTencentPrivilege a, DataTencentPrivilege b)
    {
        int ret = a.tencentPrivilegeTarget.CompareTo(b.tencentPrivilegeTarget);
        return ret != 0 ? ret : a.tencentPrivilegeId.CompareTo(b.tencentPrivilegeId);
    }

    // rewards that can be taken first, taken ones last, then the server's order
    public static int DoCompare(ActivityTargetInfo a, ActivityTargetInfo b)
    {
        int ret = ActivityRank(a.status).CompareTo(ActivityRank(b.status));
        return ret != 0 ? ret : a.orderId.CompareTo(b.orderId);
    }

    public static int DoActivityNoticeInfoCompare(ActivityNoticeInfo a, ActivityNoticeInfo b)
    {
        int ret = a.order.CompareTo(b.order);
        return ret != 0 ? ret : a.id.CompareTo(b.id);
    }

    // the rabbit table's order
    public static int DoCompare(RabbitInfo a, RabbitInfo b)
    {
        int ret = RabbitOrder(a).CompareTo(RabbitOrder(b));
        return ret != 0 ? ret : a.Id.CompareTo(b.Id);
    }

    // owned rabbits first, then the table's order
    public static int DoRabbitListCompare(RabbitInfo a, RabbitInfo b)
    {
        int ret = b.IsOwn.CompareTo(a.IsOwn);
        return ret != 0 ? ret : DoCompare(a, b);
    }

    // owned avatars first, then by id
    public static int DoCompare(RabbitAvInfo a, RabbitAvInfo b)
    {
        int ret = b.isOwn.CompareTo(a.isOwn);
        return ret != 0 ? ret : a.avId.CompareTo(b.avId);
    }

    // finished quests first, received ones last
    public static int DoCompare(QuestInfo a, QuestInfo b)
    {
        int ret = QuestRank(a.Status).CompareTo(QuestRank(b.Status));
        return ret != 0 ? ret : a.questId.CompareTo(b.questId);
    }

    // lowest score first: the caller ranks from the end of the list
    public static int DoCompare(RacePlayerSimpleInfo a, RacePlayerSimpleInfo b)
    {
        return a.score.GetValue().CompareTo(b.score.GetValue());
    }

    public static int DoCompare(NitroCoreInfo a, NitroCoreInfo b)
    {
        return a.Id.CompareTo(b.Id);
    }

    // owned cores first, then by id
    public static int DoCoreListCompare(NitroCoreInfo a, NitroCoreInfo b)
    {
        int ret = b.IsHas.CompareTo(a.IsHas);
        return ret != 0 ? ret : a.Id.CompareTo(b.Id);
    }

    private static int ActivityRank(ActivityStatus status)
    {
        switch (status)
        {
            case ActivityStatus.Completed:
                return 0;
            case ActivityStatus.Already:
                return 2;
            default:
                return 1;
        }
    }

    private static int QuestRank(QuestInfo.QuestStatus status)
    {
        switch (status)
        {
            case QuestInfo.QuestStatus.Finished:
                return 0;
            case QuestInfo.QuestStatus.Received:
                return 2;
            default:
                return 1;
        }
    }

    private static int RabbitOrder(RabbitInfo info)
    {
        return SingletonBase<ConfigDataModel>.getInstance().GetRabbitBase(info.Id).rabbitOrder;
    }
}
