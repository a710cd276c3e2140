/*
 * Serializable records of single-player progress: player stats together with lists of current skin
 * ids, map records and skin records, each of which can print itself for logging.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class SingleMapInfo
{
    public int map_id;
    public int map_high;

    public override string ToString()
    {
        return string.Format("map_id: {0}, high: {1}", map_id, map_high);
    }
}


[Serializable]
public class SingleSkinInfo
{
    public int skin_id;
    public int skin_level;
    public int skin_ability;
    public int skin_lock;
    public override string ToString()
    {
        return string.Format("id:{0}, level: {1}, ability:{2}, lock:{3}", skin_id, skin_level, skin_ability, skin_lock);
    }

}

[Serializable]
public class SingleInfo
{
    public int player_level;
    public int exp;
    public int high_score;
    public List<int> cur_skins = new List<int>();
    public int gold;
    public int level;
    public List<SingleMapInfo> maps = new List<SingleMapInfo>();
    public List<SingleSkinInfo> skins = new List<SingleSkinInfo>();

    /// <summary>
    /// Current skin ids are joined with a leading comma, so [3, 5] gives ",3,5". Map and skin texts
    /// are concatenated with no separator, and an empty list gives an empty string.
    /// </summary>
    public override string ToString()
    {
        string m_curSkins = string.Empty;
        foreach (var s_skin in this.cur_skins)
        {
            m_curSkins = m_curSkins + "," + s_skin.ToString();
        }

        string m_maps = string.Empty;
        foreach (var item in this.maps)
        {
            m_maps += item.ToString();
        }

        string m_skins = string.Empty;
        foreach (var item in this.skins)
        {
            m_skins += item.ToString();
        }

        return string.Format("player_level:{0}, exp:{1}, h_score:{2}, gold:{3}, level:{4}, cur_skins:{5}, maps:{6}, skins:{7}"
                            , this.player_level, this.exp, this.high_score, this.gold, this.level, m_curSkins, m_maps, m_skins);
    }
}
