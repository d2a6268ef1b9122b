/*
 * Flies a body from the keyboard. Update reads W/S into boost and A/D into turn and shows only the
 * boosters whose keys are held. FixedUpdate turns those values into a force along the body's up
 * axis and a torque.
 */
using UnityEngine;

public class Rocket: MonoBehaviour
{
    private GravBody gravBody;
    private Rigidbody2D rigid;
    private float boost;
    private float turn;

    private float boostStrength = 115;

    private GameObject leftBooster;
    private GameObject rightBooster;
    private GameObject forwardBooster;
    private GameObject backBooster;

    private void Start()
    {
        gravBody = GetComponent<GravBody>();
        // The rigidbody may sit on this object or on a child; forces go to whichever is found
        // first.
        rigid = GetComponentInChildren<Rigidbody2D>();

        leftBooster = transform.Find("left").gameObject;
        rightBooster = transform.Find("right").gameObject;
        forwardBooster = transform.Find("forward").gameObject;
        backBooster = transform.Find("back").gameObject;
    }

    private void Update()
    {
        boost = 0;
        if(Input.GetKey(KeyCode.W))
        {
            // Holding W and S together cancels boost to 0, while both booster sprites still show.
            boost += 1;
            ShowBooster(forwardBooster);
        }
        else
        {
            HideBooster(forwardBooster);
        }
        if (Input.GetKey(KeyCode.S))
        {
            ShowBooster(backBooster);
            boost -= 1;
        }
        else
        {
            HideBooster(backBooster);
        }

        turn = 0;
        if (Input.GetKey(KeyCode.A))
        {
            ShowBooster(leftBooster);
            turn += 1;
        }
        else
        {
            HideBooster(leftBooster);
        }
        if (Input.GetKey(KeyCode.D))
        {
            ShowBooster(rightBooster);
            turn -= 1;
        }
        else
        {
            HideBooster(rightBooster);
        }
    }

    private void FixedUpdate()
    {
        // Local up in world space is the z angle plus 90 degrees, so at rotation 0 the force
        // points along +y at 115 per unit of boost.
        float a = (transform.eulerAngles.z + 90) * Mathf.Deg2Rad;
        Vector2 force = new Vector2(Mathf.Cos(a), Mathf.Sin(a));
        force = force * boost * boostStrength;
        rigid.AddForce(force);

        // A gives +0.75 torque (counter-clockwise) and D gives -0.75; holding both cancels out.
        rigid.AddTorque(turn * 0.75f);
    }

    public void ShowBooster(GameObject booster)
    {
        // Skips SetActive when the booster is already in the wanted state.
        if (booster.activeSelf) return;
        booster.SetActive(true);
    }

    public void HideBooster(GameObject booster)
    {
        if (!booster.activeSelf) return;
        booster.SetActive(false);
    }
}
