/// <summary>
/// What SDKHandler asks of the phone app hosting the game; TestSDK, PlatformSDK (Android) and
/// IOSSDK answer it.
/// </summary>
public interface ISDK
{
    void ChangeMicroState(string targetId);
    void CloseWaitingWindow();
    void EndGame(string arg, string gameType);
    string GetExtStoDir();
    string GetGameInfo();
    /// <summary>
    /// SReadPacket throws on a null array or one shorter than eight bytes, so an answer read
    /// through it must hold at least the header.
    /// </summary>
    byte[] GetNetMsg();
    int GetNetSpeed();
    bool GetOtherTalkState();
    bool GetSelfTalkState();
    bool InitNetState();
    bool IsHasBangs();
    void OpenExitWindow(string context);
    void SendEmojiData(string emoji, string targetId);
    /// <summary>
    /// SPacket.PacketBytes gives bytes in the layout SReadPacket reads: two big-endian int32 ids,
    /// then the body.
    /// </summary>
    void SendNetMsg(byte[] msg);
    void ShowTip(string msg);
    void ShowUserInfo(string id);
    void Vibrate();
    int getStatusBarHeight();
    void MuteMultiAudioTalk(bool state);
    void MuteSelfMultiAudioTalk(bool statue);
    void UploadSingleInfo(string gameId, string jsonStr);
    void ShowAds(string name, string type);
    void HideAds(string name);
    bool CanShowAds(string name);
    int GetAdsConfig();
    void ShareQqByCipher(string uid);
    void ShareWechatByCipher(string uid);
    void OpenSingleRank(string gameId);
    void ShareSingleGame(string gameId);
    void GetStageInfo(string gameid, string uids);
}
