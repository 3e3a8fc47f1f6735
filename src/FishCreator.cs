/*
 * An empty MonoBehaviour that adds nothing to its base class.
 */
using com.eltetro;
using UnityEngine;
using Random = UnityEngine.Random;

public class FishCreator : MonoBehaviour
{

}
