/*
 * Receives combat messages and turns damage messages into calls to the HealthSystem on the same
 * object. Each message's RootMessage is queued and processed after it, so one hit can carry a
 * chain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;

public class DamageSystem : MonoBehaviourPun
{
    private HealthSystem healthSystem;
    private Queue<ICombatMessage> messageQueue;

    private IEnumerator processQueueCoroutine;
    /// <summary>
    /// While true, damage is not applied, but root messages are still followed.
    /// </summary>
    public bool isInvul;

    // Start is called before the first frame update
    void Start()
    {
        healthSystem = gameObject.GetComponent<HealthSystem>();
        isInvul = false;
        messageQueue = new Queue<ICombatMessage>();
    }

    /// <summary>
    /// The whole queue is processed before this returns.
    /// </summary>
    public void AddDammage(ICombatMessage combatMessage)
    {
        messageQueue.Enqueue(combatMessage);
        ProcessMessageQueue();
    }

    private void ProcessMessageQueue()
    {
        // Example: A with root B, and B with no root. A is applied and B is queued; B is applied
        // and null is queued; null is skipped; the queue empties.
        while (messageQueue.Count > 0)
        {
            ICombatMessage combatMessage = messageQueue.Dequeue();
            // Null entries end a chain; messages of other types are dequeued and dropped.
            if (combatMessage != null)
            {
                if (combatMessage is DamageCombatMessage)
                {
                    if (isInvul)
                    {
                        print("Player is invulnerable.");
                        
                    }
                    else
                    {
                        DamageCombatMessage dcm = combatMessage as DamageCombatMessage;
                        print("DAMAGE: " + dcm.Damage);
                        // Calls HealthSystem's TakeDamage by name through reflection, passing the
                        // damage and the attacker.
                        healthSystem.GetType().InvokeMember("TakeDamage", System.Reflection.BindingFlags.InvokeMethod, null, healthSystem, new object[] { dcm.Damage, dcm.Attacker });
                    }
                    DamageCombatMessage msg = combatMessage as DamageCombatMessage;
                    messageQueue.Enqueue(msg.RootMessage);
                    print(msg);
                }
            }
        }
    }
}
