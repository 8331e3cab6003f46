/*
 * Deploy kinds numbered 1 to 5, from monster through mine; none is 0.
 */
namespace Logic
{
    public enum MapDeployType : int
    {
        DEPLOY_MONSTER = 1,
        DEPLOY_RESEARCH,
        DEPLOY_HOME,
        DEPLOY_FUBEN,
        DEPLOY_MINE,
    };
}
