/*
 * Makes a collectible prop drift toward the player once the player comes close enough. InitState
 * must run first: it takes yz from a Prop_jinBiStarAnimation on the same object and marks clones
 * of prefab 4003 as coins. Each LateUpdate then measures distance to the player stored in
 * BaseConfigs, and the magnet flag widens the trigger radius from 0.6 to 2 units for coins only.
 */
using UnityEngine;

public class PropHaveMagnet : MonoBehaviour
{
    private GameObject yZ;
    /// <summary>
    /// Once set it is never cleared here, so an instance follows the player for the rest of its
    /// life.
    /// </summary>
    private bool isFollow;
    private bool isCoins;
    // Use this for initialization
    public void InitState()
    {
        if (GetComponent<Prop_jinBiStarAnimation>())
        {
            yZ = GetComponent<Prop_jinBiStarAnimation>().yz;
        }
        else
        {
            yZ = null;
        }
        // Unity names instances of prefab 4003 "4003(Clone)", the same string as
        // BaseConfigs.PHYSICSTYPE_JINBI; isCoins is only ever set to true here.
        if (this.gameObject.name == "4003(Clone)")
        {
            isCoins = true;
        }
    }

    // Update is called once per frame
    void LateUpdate()
    {
        if (BaseConfigs.GetInstance().player_gameObject == null)
        {
            return;
        }
        if (BaseConfigs.GetInstance().isCanMagnet)
        {
            if (!isFollow)
            {
                if (isCoins)
                {
                    if (Vector3.Distance(BaseConfigs.GetInstance().player_gameObject.transform.position, transform.position) < 2f)
                    {
                        isFollow = true;
                    }
                }
                else
                {
                    if (Vector3.Distance(BaseConfigs.GetInstance().player_gameObject.transform.position, transform.position) < 0.6f)
                    {
                        isFollow = true;
                    }
                }

            }
            else
            {
                // The factor 5*deltaTime closes a fixed share of the remaining gap each frame: at
                // 60 fps it is about 0.083, so a prop 1 unit away moves about 0.08 units;
                // Vector3.Lerp clamps the factor at 1, so a very long frame snaps the prop onto
                // the player.
                transform.position = Vector3.Lerp(transform.position,
                    BaseConfigs.GetInstance().player_gameObject.transform.position, 5 * Time.deltaTime);
                if (yZ != null)
                {
                    // Keeps yZ 0.35 units below the prop and forces its z to 0.
                    yZ.transform.position = new Vector3(transform.position.x,
                        transform.position.y - 0.35f, 0);
                }
            }
        }
        else
        {
            if (!isFollow)
            {
                if (Vector3.Distance(BaseConfigs.GetInstance().player_gameObject.transform.position, transform.position) < 0.6f)
                {
                    isFollow = true;
                }
            }
            else
            {
                transform.position = Vector3.Lerp(transform.position,
                    BaseConfigs.GetInstance().player_gameObject.transform.position, 5 * Time.deltaTime);
                if (yZ != null)
                {
                    yZ.transform.position = new Vector3(transform.position.x,
                        transform.position.y - 0.35f, 0);
                }
            }
        }

    }
}
