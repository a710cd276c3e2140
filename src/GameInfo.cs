/*
 * Holds the session description that the host app supplies for one game, including its player
 * list, and renders it as one text line for logging.
 */
using System.Collections.Generic;
public class GameInfo                       //游戏信息
{
    public string uid;                       //用户id
    public string gameId;                   //游戏id
    public string gameName;                 //游戏名称
    public string screen_orientation;       // 横竖屏，1 横，2 竖
    public long pkId;                       // teamId或者dialogId
    public string gameType;                 // 游戏房间种类 （单机 多人 聊天室）
    public string gamePath;                 // 游戏路径
    public int gameScore;                   //积分
    public bool gameVoice;                  // 是否有语音
    public string ip;                       //IP地址
    public string singleGame;               // 单机（4x4，2048）
    public int win_cnt;                     // 单机（象棋连胜次数）
    public int stageRank;                   // 当前段位
    public List<PlayerInfo> userDate = new List<PlayerInfo>();    //游戏玩家列表    
    /// <summary>
    /// Fields are joined as comma-separated name:value pairs. Each player's text is then appended
    /// with no separator, so one player gives "...stageRank:3uid: 7,name: A,...".
    /// </summary>
    public override string ToString()
    {
        var mytostring = "uid: " + uid + ",gameId: " + gameId
            + ",gameName: " + gameName + ",screen_orientation:" + screen_orientation
            + ",pkId:" + pkId + ",gameType:" + gameType + ",gamePath :" + gamePath
            + ",gameScore:" + gameScore + ",gameVoice:" + gameVoice + ",ip:" + ip
            + ",singleGame:" + singleGame + ",win_cnt:" + win_cnt + ",stageRank:" + stageRank;
        foreach (PlayerInfo p in userDate)
        {
            mytostring += p.ToString();
        }
        return mytostring;
    }
}
