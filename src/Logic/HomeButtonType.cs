namespace Logic
{
    /// <summary>
    /// Home_Idle is -1 so that 0 can be Home_Build.
    /// </summary>
    public enum HomeButtonType
    {
        Home_Idle = -1,
        Home_Build = 0,
        Home_SpeedBuild = 1,
        Home_DelBulid = 2,
        Home_LevelUpBuild = 3,
        Home_CameraMove = 4,
        /// <summary>
        /// Values 5 to 9 are unused; members marked obsolete keep their numbers so the later fixed
        /// values do not move.
        /// </summary>
        Move_OK = 10,   //建筑移动 时 点击暂时放置按钮  (废弃)
        Move_Cancel = 11,   //建筑移动 时 点击取消按钮  (废弃)
        Home_Rotate = 12,  //家园旋转建筑
        Home_LookUpBuild = 13,   //查看建筑
        Home_Function = 14,//建筑功能
        Home_Cancel = 15,     //建筑取消 (废弃)
        Home_HideFunList = 16,   //在建筑状态下或者how phase状态下移动摄像机时隐藏功能列表按钮
        Home_BuildMsg = 17,   //建筑详细信息按钮
        Home_CloseBuilsMsgUI = 18,  //关闭建筑信息按钮
        Home_GoShopping = 19,
    };

  public enum HomeCameraType
    {
        /// <summary>
        /// Comparisons against HomeCamera_END as an upper bound only hold while it stays last.
        /// </summary>
        HomeCamera_Idle = 0,    // 空闲（写这个是因开摄像机第一次应该是俯视，但是因为一些系统原因每次打开摄像机都是平视，所以加这个默认类型，否则就要监听主摄像机的坐标，就很麻烦）
        HomeCamera_Overlook,    // 俯视
        HomeCamera_Overlooking, // 去俯视中…
        HomeCamera_OverlookIdle, // 俯视闲置
        HomeCamera_Normal,  // 平视
        HomeCamera_Normaling,   // 去平视中…
        HomeCamera_NormalIdle, // 平视闲置
        HomeCamera_Rotate_Beging, //旋转准备中
        HomeCamera_Rotate_Beginging,  //开始旋转中
        HomeCamera_Rotate_End,  //结束旋转
        HomeCamera_Moveing, //移动中
        HomeCamera_NoDoing, //某些操作中不能进行释放摄像机的操作
        HomeCamera_NoMove,  //禁止摄像机移动
        /// <summary>
        /// Equals the count of states before it, 13.
        /// </summary>
        HomeCamera_END,

    }

}
