using UnityEngine;

public class ArrowHarmful : Harmful
{
    // Start is called before the first frame update
    protected override void Start()
    {
        Collider = gameObject.GetComponent<Collider>();
        RootMessage = null;
        IgnoreTag = "Enemy";
    }

    public void setDamageSystem(DamageSystem ds)
    {
        this.SenderDamageSystem = ds;
    }
}
