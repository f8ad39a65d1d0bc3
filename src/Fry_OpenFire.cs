/*
 * Drives the stove's particle flame from MessageCenter messages. OPEN_FIRE and CLOSE_FIRE start
 * and stop the system, and ADD_FIRE and REDUCE_FIRE from Fry_FireProgress widen or narrow the
 * emitter shape. Listeners are added in Awake and removed in OnDestroy, so a destroyed flame gets
 * no more calls.
 */
using UnityEngine;
using UnityEngine.UI;

public class Fry_OpenFire : MonoBehaviour
{
    ParticleSystem.ShapeModule shapeModule;
    private void Awake()
    {
        MessageCenter.AddMsgListener("OPEN_FIRE", OpenFire);
        MessageCenter.AddMsgListener("CLOSE_FIRE", CloseFire);
        MessageCenter.AddMsgListener("ADD_FIRE", AddFire);
        MessageCenter.AddMsgListener("REDUCE_FIRE", ReduceFire);

        // A ParticleSystem module struct works as a handle to the live system, so setting radius
        // on this cached copy changes the emitter.
        shapeModule = GetComponent<ParticleSystem>().shape;
    }

    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("OPEN_FIRE", OpenFire);
        MessageCenter.RemoveMsgListener("CLOSE_FIRE", CloseFire);
        MessageCenter.RemoveMsgListener("ADD_FIRE", AddFire);
        MessageCenter.RemoveMsgListener("REDUCE_FIRE", ReduceFire);
    }

    void OpenFire(MessageEntity msgEntity)
    {
        GetComponent<ParticleSystem>().Play();
    }

    void CloseFire(MessageEntity msgEntity)
    {
        GetComponent<ParticleSystem>().Stop();
    }
    void AddFire(MessageEntity msgEntity)
    {
        // Each step changes the radius by 0.5.
        shapeModule.radius += 0.5F;
    }
    void ReduceFire(MessageEntity msgEntity)
    {
        // The radius follows the fire icons, because Fry_FireProgress sends these messages only
        // when the size actually changes.
        shapeModule.radius -= 0.5F;
    }
}
