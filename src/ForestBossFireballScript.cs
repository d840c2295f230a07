using UnityEngine;

public class ForestBossFireballScript : MonoBehaviour
{
    private GameObject smoke;   //Ссылка на дым
    public GameObject smokeEffect; //эффект дым
    private Transform smokeTrans; 
    public float destroyDelay = 0.3f;
    public float forceMultiplier = 1f;

    void Start()
    {
        smokeTrans = gameObject.transform;
    }

    void Update()
    {
        
    }

    private void OnTriggerEnter2D(Collider2D other)
    {

        // An IgnitionPoint lights its parent and starts its burn timer through SendMessage, which
        // requires a receiver on the parent.
        if (other.gameObject.name == "IgnitionPoint" && other.transform.parent)
        {
            other.transform.parent.SendMessage("Activate");
            other.transform.parent.SendMessage("StartBurntimer");
        }
        if (
            other.gameObject.tag == "Boulder" ||
            other.gameObject.tag == "Bush" ||
            other.gameObject.tag == "Wall"
            )
        {
            // Short delay keeps the fireball alive briefly for any other triggers in the same
            // contact.
            Destroy(gameObject, 0.2f);  //уничтожаем огненный шар
        }

        // GooeyGoo is left out here because it puts the fireball out instead of being pushed.
        if (other.gameObject.tag == "Goo" && other.gameObject.name != "GooeyGoo") //отбрасывание физическое 
        {
            Vector2 dir = new Vector2(
                    other.transform.position.x - transform.position.x,
                    other.transform.position.y - transform.position.y); //вектор отбрасывания объектов
            other.GetComponent<Rigidbody2D>().AddForce(forceMultiplier * dir.normalized);   //добавляем силу 
            Destroy(gameObject, 0.2f);  //уничтожаем огненный шар
        }
        if (other.gameObject.name == "GooeyGoo") //огонь столкнулся с гуи
        {
            // z = -5 draws the smoke in front of the scene.
            smoke = Instantiate(smokeEffect, new Vector3(smokeTrans.position.x, smokeTrans.position.y , -5),other.gameObject.transform.rotation);  //создаём эффект дыма
            smoke.transform.parent = null;  //делаем независимым, чтобы уничтожить можно было в дальнейшем
            Destroy(gameObject);    //уничтожаем огненный шар
        }
    }
}
