/// <summary>
/// Process-wide random source: a lazily created single instance wraps one GenRand, so every caller
/// draws from the same sequence, which SetRandSeed reseeds and Clear reseeds with 0.
/// </summary>
public class BG_BattleRand 
{
    public void Clear()
    {
        mGenRand.SRand(0);

    }
    private static BG_BattleRand mInstance = null;
    public static BG_BattleRand Instance
    {
        get
        {
            if (mInstance == null) mInstance = new BG_BattleRand();
            return mInstance;
        }
    }

    public void SetRandSeed(uint uSeed)
    {
         mGenRand.SRand(uSeed);

    }

    public int GetRand(int nFrom, int nTo)
    {
        return mGenRand.GetRand(nFrom, nTo);
    }

    private GenRand mGenRand = new GenRand();
    

}
