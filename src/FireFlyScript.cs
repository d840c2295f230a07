using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves a particle effect along a chain of waypoints, lets it rest for one particle lifetime, then
/// respawns it at one end of the path.
/// </summary>
public class FireFlyScript : MonoBehaviour
{

    private GameObject fireFly; //Цель объекта
    private GameObject[] wayPoints; //Точки пути объекта
    private GameObject currentWayPoint; //Текущая точка объекта
    private ParticleSystem particleSystem; //Партикл объекта

    private int currentWayPointIndex, startWaypoint; //Индекс точки, начальной точки
    private float origForce, respawnTime, random; //Оригинальный силы, время возадия, рандом для двигаться
    private Vector3 dir;
    public float waypointThreshold = 0.05f;
    public float forceMultiplier = 1f; //Сила
    public float particleLifeTime = 5f; //Время жизни
    public float minRespawnTime, maxRespawnTime;
    private bool waitActive, flyActive, isReverse; //Процессы объекта
    public bool isOnAtStart; //Проверка, если а старте


    void Start()
    {
        SetFireFly();
        if(isOnAtStart)
        {
            waitActive = true;
            flyActive = true;
            FireFly();
        }
    }

    void Update()
    {
        
    }

    //Ставим установочные данные для объекта
    void SetFireFly()
    {
        origForce = forceMultiplier;
        // Expects child objects "ParticleEffect" and "Waypoints"; Find returns null and
        // .gameObject throws if either is missing.
        fireFly = transform.Find("ParticleEffect").gameObject;
        particleSystem = fireFly.GetComponent<ParticleSystem>();
        particleSystem.startLifetime = particleLifeTime;
        GetWaypoints();//Получаем точки пути
        // startWaypoint is never set before this point, so it is 0 here unless the path is empty.
        if (startWaypoint >= wayPoints.Length)
            startWaypoint = 0;
        fireFly.transform.position = wayPoints[startWaypoint].transform.position;
        currentWayPointIndex = startWaypoint;//Ставим индекс на начальную точку
    }

    //Начинаем заново партикл
    IEnumerator Respawn(float respawnTime)
    {
        waitActive = true;
        yield return new WaitForSeconds(respawnTime);
        FireFly();
    }

    //Ждем выполнения программнного кода
    IEnumerator Wait(float respawnTime)
    {
        yield return new WaitForSeconds(respawnTime);//Время пока стоит объект
        flyActive = false;
        // Clearing waitActive lets the next FixedUpdate schedule Respawn, so the fly stays hidden
        // for lifetime plus a random extra delay.
        waitActive = false;
        random = UnityEngine.Random.Range(0, 2);//Рандом для выбора стороны движения
        if (random == 0)
        {
            startWaypoint = 0;
            fireFly.transform.position = wayPoints[startWaypoint].transform.position;//Начинаем сначало в нулевой точки
            currentWayPointIndex = startWaypoint;
            currentWayPoint = wayPoints[currentWayPointIndex];
            isReverse = false;
        }
        else
        {
            startWaypoint = wayPoints.Length - 1; //Начинаем сначало в конечной точки
            fireFly.transform.position = wayPoints[startWaypoint].transform.position;
            currentWayPointIndex = startWaypoint;
            currentWayPoint = wayPoints[currentWayPointIndex];
            isReverse = true;
        }
    }

    

    //Запуск полета объекта
    void FireFly()
    {
        flyActive = true;
        particleSystem.Play();//Непослдственно запускаем партикл
        // The wait before stopping equals the particle lifetime, so the fly is halted once its
        // particles would have faded.
        respawnTime = particleSystem.startLifetime;
        StartCoroutine(Wait(respawnTime));
    }

    //Получаем точки объекта
    void GetWaypoints()
    {
        GameObject pointsFirst = transform.Find("Waypoints").gameObject;
        wayPoints = new GameObject[pointsFirst.transform.childCount];
        for (int i = 0; i < pointsFirst.transform.childCount; i++)
        {
            // Children must be named "Waypoint1".."WaypointN" with no gaps, each holding a "WP1"
            // child, since indexes are built from the names.
            GameObject pointsSecond = pointsFirst.transform.Find("Waypoint" + (i + 1).ToString()).gameObject;
            wayPoints[i] = pointsSecond.transform.Find("WP1").gameObject;
        }
    }

    //Переход на следующую точку
    void NextWaypoint()
    {
        if (isReverse == true)
            currentWayPointIndex--;
        else
            currentWayPointIndex++;
        // Direction flips one step before either end, so index 0 and the last index are reached
        // but never passed on later moves.
        if (currentWayPointIndex < 1 || currentWayPointIndex == wayPoints.Length - 1)
            isReverse = !isReverse;
        currentWayPoint = wayPoints[currentWayPointIndex];
    }

    //Логика каждого кадра
    void FixedUpdate()
    {
        if (flyActive)
        {
            // dir still holds last step's offset, so the switch to the next waypoint is judged
            // against the position before this force step.
            if (dir.magnitude < waypointThreshold)
                NextWaypoint();
            dir = new Vector2(
                currentWayPoint.transform.position.x - fireFly.transform.position.x,
                currentWayPoint.transform.position.y - fireFly.transform.position.y);//Узнаем вектор, куда летит точка
            fireFly.GetComponent<Rigidbody2D>().AddForce(dir.normalized * forceMultiplier);//Добавляем силу к объекту
        }
        if(!waitActive)
        {
            // Range on floats has an inclusive top, so the +1 widens the extra delay to
            // maxRespawnTime + 1, e.g. min 2, max 4 gives 2..5 seconds.
            respawnTime = particleSystem.startLifetime + UnityEngine.Random.Range(minRespawnTime, maxRespawnTime + 1);//Время возаждения
            // waitActive is set inside Respawn, so only one respawn is started per rest.
            StartCoroutine(Respawn(respawnTime));
        }
    }

}
