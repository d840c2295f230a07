/*
 * When an object tagged "Goo" enters the trigger, eight copies of fireObject are spawned in a ring
 * around this object, and the goo is pushed away from the ring's centre. Each spawned copy sits
 * one unit lower in z than this object and is destroyed after lifetime seconds.
 */
using UnityEngine;

public class FireRingScript : MonoBehaviour
{
    public GameObject fireObject;//Ссылка на огонь
    public float radius = 0.3f;
    public float lifetime = 2f;
    public float bouncyForceMultiplier = 500f;
    public float otherGooForceMultiplier = 4000f;

    void Start()
    {

    }

    void Update()
    {

    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Goo")
        {
            //Создаем объект с радиусом
            Vector3 verticalUp = new Vector3(transform.position.x, transform.position.y + radius, transform.position.z - 1);
            Vector3 verticalDown = new Vector3(transform.position.x, transform.position.y - radius, transform.position.z - 1);
            // The diagonal offsets use 0.7 as an approximation of 1/√2, so all eight points lie
            // nearly on the circle. With radius 0.3, each diagonal offset is 0.21 per axis, about
            // 0.297 from the centre.
            Vector3 diagonalLeftDown = new Vector3(transform.position.x - radius * 0.7f, transform.position.y - radius * 0.7f, transform.position.z - 1);
            Vector3 diagonalRightDown = new Vector3(transform.position.x + radius * 0.7f, transform.position.y - radius * 0.7f, transform.position.z - 1);
            Vector3 diagonalLeftUp = new Vector3(transform.position.x - radius * 0.7f, transform.position.y + radius * 0.7f, transform.position.z - 1);
            Vector3 diagonalRightUp = new Vector3(transform.position.x + radius * 0.7f, transform.position.y + radius * 0.7f, transform.position.z - 1);
            Vector3 right = new Vector3(transform.position.x + radius, transform.position.y, transform.position.z - 1);
            Vector3 left = new Vector3(transform.position.x - radius, transform.position.y, transform.position.z - 1);
            // Destroy with a delay removes each copy lifetime seconds after it is spawned, 2 by
            // default.
            Destroy(Instantiate(fireObject, verticalUp, transform.rotation), lifetime);
            Destroy(Instantiate(fireObject, verticalDown, transform.rotation), lifetime);
            Destroy(Instantiate(fireObject, diagonalLeftDown, transform.rotation), lifetime);
            Destroy(Instantiate(fireObject, diagonalRightDown, transform.rotation), lifetime);
            Destroy(Instantiate(fireObject, diagonalLeftUp, transform.rotation), lifetime);
            Destroy(Instantiate(fireObject, diagonalRightUp, transform.rotation), lifetime);
            Destroy(Instantiate(fireObject, right, transform.rotation), lifetime);
            Destroy(Instantiate(fireObject, left, transform.rotation), lifetime);

            // The direction runs from the ring's centre to the goo. It is normalized, so the push
            // strength comes only from f, not from the distance. If both positions coincide, the
            // vector is zero and no push is applied.
            Vector2 dir = new Vector2(
                other.transform.position.x - transform.position.x,
                other.transform.position.y - transform.position.y);//Добавляем силу к вещам
            float f = 1f;
            // The starting value of 1 is always overwritten. BouncyGoo gets 500 by default and
            // every other goo gets 4000.
            if (other.gameObject.name == "BouncyGoo")
                f = bouncyForceMultiplier;
            else
                f = otherGooForceMultiplier;
            other.gameObject.GetComponent<Rigidbody2D>().AddForce(dir.normalized * f);
        }
    }
}
