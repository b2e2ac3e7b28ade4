using UnityEngine;

public enum SoundType
{
	//背景音乐
	backSound = 0,
	//桌面音乐
	deskSound = 1,
	//麻将音乐
	majiangSound = 2,
	//特效按钮
	effectSound = 3,
	//界面音乐
	uiSound = 4,
	//玩家声音
	playerSound = 5,
	//聊天声音
	chatSound = 6,
	soundOperMan = 7
}
