/*
 * Reads colour strings from the StrDicField table and checks bag space before items are added.
 * Each space check returns false when nAddCount is larger than the free slots, and then pushes the
 * same bag-full tip unless bTip is false. Otherwise it returns true, so adding exactly the number
 * of free slots passes.
 */
using System;
using UnityEngine;


// 配置接口
public class ConfigInterface
{
    // 获取金钱限制颜色
    public static Color GetLimitMoneyColor()
    {
        // Each colour getter fetches a StrDicField row by its STRDIC_TYPE id and turns its
        // mStrContent text into a Color with GameTool.StringToColor.
        return GameTool.StringToColor(Table<StrDicField>.GetField((int)STRDIC_TYPE.CommonLimitMoney).mStrContent);
    }

    // 获取时间限制颜色
    public static Color GetLimitTimeColor()
    {
        return GameTool.StringToColor(Table<StrDicField>.GetField((int)STRDIC_TYPE.CommonLimitTime).mStrContent);
    }

    // 获取条件限制颜色
    public static Color GetLimitConditionColor()
    {
        return GameTool.StringToColor(Table<StrDicField>.GetField((int)STRDIC_TYPE.CommonLimitCondition).mStrContent);
    }

    // 检查包裹空间
    public static bool CheckItemPacket(int nAddCount, bool bTip = true)
    {
        // Free slots are GameDefine.MAX_PACKAGE_COUNT (48) minus the items held. With 45 held,
        // adding 3 passes and adding 4 fails.
        if (nAddCount > GameDefine.MAX_PACKAGE_COUNT - Player.ItemList.Count)
        {
            if (bTip)
            {
                CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.MailTakeBagFull).mStrContent);
            }

            return false;
        }

        return true;
    }

    // 检查道具包裹空间
    public static bool CheckEquipPacket(int nAddCount, bool bTip = true)
    {
        if (nAddCount > GameDefine.MAX_PACKAGE_COUNT - Player.Equips.Count)
        {
            if (bTip)
            {
                CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.MailTakeBagFull).mStrContent);
            }

            return false;
        }

        return true;
    }

    public static bool CheckMaterialPackage(int nAddCount, bool bTip = true)
    {
        // The material and gem checks get their free space from ItemOperate.GetPackageSpace for
        // that bag type, not from the fixed 48-slot cap.
        if (nAddCount > ItemOperate.GetPackageSpace((byte)UISlotPanel.BagType.Bag_MaterialItem))
        {
            if (bTip)
            {
                CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.MailTakeBagFull).mStrContent);
            }

            return false;
        }

        return true;
    }

    public static bool CheckGemPackage(int nAddCount, bool bTip = true)
    {
        if (nAddCount > ItemOperate.GetPackageSpace((byte)(UISlotPanel.BagType.Bag_GemItem)))
        {
            if (bTip)
            {
                // This is the same bag-full text as the other checks, fetched through
                // StrDicField.GetStr instead of a direct table lookup.
                CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.MailTakeBagFull));
            }

            return false;
        }

        return true;
    }
}
