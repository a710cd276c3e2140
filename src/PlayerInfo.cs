/*
 * Describes one player in a game session; it is serializable and prints as comma-separated
 * name:value pairs for logging.
 */
using System;

[Serializable]
public class PlayerInfo
{
    public string uid;       //用户id
    public string name;      // 昵称
    public int sex;          //性别
    public string headImg;   // 头像地址
    public bool isRobot;     // 是否机器人
    public override string ToString()
    {
        return "uid: " + uid + ",name: " + name + ",sex: " + sex + ",headImg: " + headImg + ",isRobot:" + isRobot;
    }
}
