/*
 * Starts the object's default animation clip at a random point each time it is enabled.
 */
using UnityEngine;

public class RandomAnimation : MonoBehaviour {

	void OnEnable () {
            animation[animation.clip.name].time = Random.Range(0.0f, animation[animation.clip.name].length);
    }
}
