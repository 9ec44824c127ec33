/*
 * Keeps a HealthSystem's health in step over Photon. The owning client sends currentHealth on each
 * serialization. Remote copies store the received value and pass it to the HealthSystem's
 * UpdateHealth method by reflection, once on receipt and again every frame after that. OnEnable
 * resets the first-receipt flag, so a re-enabled remote copy applies nothing until a fresh value
 * arrives.
 */
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using System.Reflection;

public class PhotonHealthView : MonoBehaviourPun, IPunObservable
{
    private float m_health;
    private float m_storedHealth;
    private float m_NetworkedHealth;
    private HealthSystem healthSystem;
    private bool m_firstTake;
    
    public void Awake()
    {
        healthSystem = GetComponent<HealthSystem>();
        m_storedHealth = healthSystem.currentHealth;
        // Remote copies apply it from Update once the first update has arrived.
        m_NetworkedHealth = 0;
    }

    private void OnEnable()
    {
        m_firstTake = true;
    }

    public void Update()
    {
        if(!photonView.IsMine && !m_firstTake){
            healthSystem.GetType().InvokeMember("UpdateHealth", BindingFlags.InvokeMethod, null, healthSystem, new object[] { m_NetworkedHealth});
        }
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.IsWriting)
        {
            m_storedHealth = healthSystem.currentHealth;
            stream.SendNext(healthSystem.currentHealth);
        }
        else
        {    
            m_NetworkedHealth = (float)stream.ReceiveNext();
            m_firstTake = false;
            healthSystem.GetType().InvokeMember("UpdateHealth", BindingFlags.InvokeMethod, null, healthSystem, new object[] { m_NetworkedHealth});
        }
    }
}
