using UnityEngine;

public class StartTheForestBoss : MonoBehaviour {

    public GameObject boss;
    public GameObject goos;
    public GameObject evilFlower;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    // Si funciona, debería activar los Goos malos.
    public void ActivateTheBoss() {
        // Sends the start message first, then reveals the hostile goos and flower, then removes
        // this trigger so it fires once.
        boss.SendMessage("BossStart");
        goos.SetActive(true);
        evilFlower.SetActive(true);
        Destroy(gameObject);
    }
}
