/*
 * Holds three scale factors for monster models, with their default values.
 */
using UnityEngine;

public class ModelInitParam : MonoBehaviour
{
    public float bossScaleFactor = 4.0f;

	public float bossBattleScaleFactor = 2.0f;

	public float allianFubenScaleFactor = 2.5f;
}
