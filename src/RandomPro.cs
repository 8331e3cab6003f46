/// <summary>
/// Provides seeded pseudo-random numbers through eleven linear congruential generators, one per
/// random-type index. RandomPro creates them lazily on the first SRand call, so seeds must be set
/// before GetRand is used. After each draw it writes the generator's new state into
/// Player.PlayerBase.mRandSeeds and bumps the player's random-use counter.
/// </summary>
public class GenRand
{
    const int RandomMax = 32767;

    public GenRand()
    {
    }

    public void SRand(uint nSeed)
    {
        holdrand = nSeed;       
    }

    public int GetRandSeed()
    {
        return (int)holdrand;
    }

    int Rand()
    {
        // Advances the state as state*214013+2531011 and keeps bits 16 to 30, so results lie in
        // 0..32767.
        return (int)((holdrand = holdrand * 214013L + 2531011L) >> 16 & RandomMax);
    }

    public int GetRand()
    {
        int nRand = Rand();

        return nRand;
    }

    public int GetRand(int nStart,int nEnd)
    {
         // Scales a 0..1 fraction to the span and rounds half up, so both ends can be returned:
         // for 10..20, raw draw 16384 gives 5.0002, which rounds to 5, giving 15.
         long nRand = Float2Int((nEnd - nStart) * RandDouble())+ nStart;
         return (int)nRand;
    }

    double RandDouble()
    {
        return GetRand()/(double)RandomMax;
    }

    int Float2Int(double TValue)
    {
        int nTValue = (int)TValue;

        if(TValue - nTValue < 0.5)
        {
            return nTValue;
        }

        return (nTValue + 1);
    }

    long holdrand;
};

public class RandomPro
{
    public RandomPro()
    {
    }

    static GenRand[] mGenRand = new GenRand[11u];

    static bool mHasInit = false;
    static void Init()
    {
        if (!mHasInit)
        {
            for (uint i = 0; i < 11u; i++)
            {
                mGenRand[i] = new GenRand();
            }
            mHasInit = true;
        }
    }

    public static void SRand(uint uRandType, uint nSeed)
    {
        Init();
        mGenRand[uRandType].SRand(nSeed);     
    }
   
    public static void SRand(uint[] nSeed)
    {
        uint i;
        Init();
        for(i=0;i<11u;i++)
        {
            mGenRand[i].SRand(nSeed[i]);
        }
    }

    static void SetSeed(uint uRandType, uint uSeed)
    {
        Init();
        Player.PlayerBase.mRandSeeds[uRandType] = uSeed;
    }

    public static long GetRand(uint uRandType)
    {
        long nRet = mGenRand[uRandType].GetRand();
        SetSeed(uRandType, (uint)mGenRand[uRandType].GetRandSeed());

        Player.PlayerBase.IncreaseRandomUseTime();
        return nRet;
    }

    public static int GetRand(uint uRandType, int nStart, int nEnd)
    {
        int nRet = mGenRand[uRandType].GetRand(nStart, nEnd);
        SetSeed(uRandType, (uint)mGenRand[uRandType].GetRandSeed());

        Player.PlayerBase.IncreaseRandomUseTime();
        return nRet;
    }

}
