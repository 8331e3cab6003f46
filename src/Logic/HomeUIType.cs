namespace Logic
{
    /// <summary>
    /// 显示家园
    /// </summary>
    public enum HomeUIType:int
    {
        /// <summary>
        /// ERROR and MainUI are both 0, so a value of 0 matches both names and switch statements
        /// cannot have separate cases for them.
        /// </summary>
        ERROR = 0x00,//错误
        MainUI = 0x0, //主界面
        FunBtnList=0x01,//功能显示界面
        MoveUI=0X02,//功能显示界面
        FunBackgUI = 0x03,//功能背景图片
        Finish = 0x04,//功能背景图片
        ArrowUI = 0x05,//箭头的UI
        CreateBuildUI = 0X06,//建造界面
        HarvestUI = 0x07,//显示待收获界面
    }
}
