namespace Logic
{
    //语言的枚举
    public enum Language
    {
        /// <summary>
        /// Implicit values: English is 1 and Russian is 2.
        /// </summary>
        Chinese = 0,       //中文
        English,       //英文
        Russian,       //俄文
    }
}
