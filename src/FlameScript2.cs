using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Fire source that lights, burns for burnTime, smoulders for smoulderTime and relights, and is
/// doused while a GooeyGoo is inside it.
/// </summary>
public class FlameScript2 : MonoBehaviour
{
    public bool onSticky;
    public GameObject smokeEffect;
    private GameObject smoke;
    private GameObject smokepos;
    public GameObject flameEffect; //Ссылка на костер
    private GameObject flame;   //Ссылка на костер
    private GameObject flamePos;    //Точка где возникает костер
    private GameObject smoulder;    //Точка где тлеет
    private GameObject impediment;  //Объект непроходимости
    private GameObject igniter; //Объект зажигателя
    public bool isLitByDefault = true;  //Заже ли костер по умолчанию
    public bool canBeExtinguished = true;   //Может ли быть потушен
    public bool isDestroyedAfterBurntime;   //Уничтожается ли обьект после горения
    public float burnTime;  //Время горения
    public float smoulderTime = 8f; //Время тления
    public AudioClip lightingSound; //Звук горения
    public AudioClip extinguishSound;   //Звук потушения
    public bool useImpediment = true;
    public bool isLit;  //Заже ли костер
    private int gooeyEnterCounter;  //Счетчик входа gooeyGoo в область
    private bool startup = true, wasLitBefore, isSmouldering, canBeLit = true, onFire;
    public bool canLit = true;
    public float firingTime;
    private bool markedForDestruction;  //Отмечен ли объект для уничтожения
    public bool activateParentOnActivation; //Активировать ли родителя при активации
    private bool smoulderOut;   //Окончилось ли тление
    private float psNormilizedMaxSize, psNormilizedLifetime, psNormilizedSpeed;
    private AudioSource aud;
    public Vector3 flamePositionOffset, flameRotation;  //Ориентации для объекта

    void Start()
    {
        if(smokeEffect != null)
            smokepos = transform.Find("SmokePos").gameObject;
        // The original lifetime and speed are kept so a weakened sticky flame can be put back to
        // full strength in LightOn.
        psNormilizedLifetime = flameEffect.GetComponent<ParticleSystem>().startLifetime;
        psNormilizedSpeed = flameEffect.GetComponent<ParticleSystem>().startSpeed;
        flamePos = transform.Find("FlamePos").gameObject;
        smoulder = transform.Find("Smoulder").gameObject;
        impediment = transform.Find("Impediment").gameObject;
        igniter = transform.Find("Igniter").gameObject;
        aud = GetComponent<AudioSource>();
        aud.spatialBlend = 0;
        if (isLitByDefault)
        {
            // isLit is set to the opposite state first because LightOn and LightOff return early
            // when already in the target state.
            isLit = false;
            LightOn();
        }
        else
        {
            isLit = true;
            LightOff();
        }
        // startup stays true during the first LightOn/LightOff so no sound plays at scene load.
        startup = false;
        if (!useImpediment)
            impediment.SetActive(false);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (!canBeExtinguished)
            return; //Если объект не может быть потушен, то ниже код не выполняется
        if (other.gameObject.tag == "Goo")
            canLit = false; //Не можно зажечь при Goo
        if (other.gameObject.name == "GooeyGoo")
        {
            ///как объект входит в GooeyGoo
            canBeLit = false; //нельзя зажечь
            // The lit state is recorded only on the first entry, so a second overlapping GooeyGoo
            // cannot overwrite it with "unlit".
            if (gooeyEnterCounter == 0)
            {
                if (isLit || isSmouldering)
                    wasLitBefore = true;    //если был зажжнен, то записываем true
                else
                    wasLitBefore = false;   //не был - false
            }
            gooeyEnterCounter++;    //повышаем счетчик гуи
            if (isLit)
            {
                other.SendMessage("PlaySound", "PutFireOut"); // включить звук
                other.GetComponent<EmotionController>().PlayAnimation("fire");  //включить анимации огня
            }
            LightOff(); //выключить свет
            StopSmoulder();
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (!canBeExtinguished)
            return; //Для объекта который нельзя потушить, пропускаем этот код
        if (other.gameObject.name == "GooeyGoo" && gooeyEnterCounter > 0)
            gooeyEnterCounter--;    //для последующих входов GooeyGoo счетчик уменьшаем
        if (other.gameObject.name == "GooeyGoo" && gooeyEnterCounter == 0)
            canBeLit = true;    //как последний GooeyGoo выходит можно зажечь костер
        // Smoulder only starts once the last GooeyGoo has left, and only if the fire was lit or
        // smouldering when the first one came in.
        if (other.gameObject.name == "GooeyGoo" && gooeyEnterCounter == 0 && wasLitBefore)    //была ли зажжена до этого
            Smoulder();     //если да начнём горение
        if(other.gameObject.tag == "Goo")
        {
            ///как объект выходит из Goo
            canLit = true;  //можно зажечь костер
            if (smoulderTime > 0 && smoulderOut) ///тление окончено и можно зажечь костер
                LightOn();
        }
    }

    private void LightOn() //зажигаем костер
    {
        if (isLit || canLit == false || canBeLit == false)
        {
            // When relighting is blocked, a sticky flame still gets its original speed and
            // lifetime back.
            if (onSticky && flame != null)
            {
                flame.GetComponent<ParticleSystem>().startSpeed = psNormilizedSpeed;
                flame.GetComponent<ParticleSystem>().startLifetime = psNormilizedLifetime;
            }
            return; //если костер загорен выходим, либо зажечь нельзя тоже выходим
        }
        isLit = true;   //костер загорен
        if (onSticky && !startup)
            transform.parent.SendMessage("PlaySound", "StickyIgnite");
        if (aud && !startup)
        {
            aud.clip = lightingSound;   //звук зажигания
            aud.Play();
        }
        // The old flame is only dropped, not destroyed, before a new one is created.
        if (flame != null)  //если эффект огня уже есть, сбрасываем ссылку
            flame = null;
        flame = Instantiate(flameEffect, transform.position + flamePositionOffset, Quaternion.Euler(flameRotation));    //создаем эффект костра в точке входа камня
        flame.GetComponent<ParticleSystem>().Play();//включаем эффект
        flame.transform.parent = transform;//делаем дочерним для костра
        GetComponent<Collider2D>().enabled = true;//включаем триггер костра
        if (useImpediment)  //запускаем непроходимость
            impediment.GetComponent<Collider2D>().enabled = true;
        igniter.GetComponent<Collider2D>().enabled = true;  //запускаем триггер для камней (зажечь)
        smoulder.SetActive(false);//выключаем дым (тлеет)
        // The timed burn runs only on objects tagged "Bush" with a positive burnTime.
        if (burnTime > 0 && gameObject.tag == "Bush")
        {
            StopCoroutine("BurnTimer"); //таймер прежнего горения останавливаем
            StartCoroutine("BurnTimer"); //метод сколько горит камень
        }
    }

    /// <summary>
    /// A sticky flame weakens in steps: speed /1.5 after a quarter, again after half with lifetime
    /// halved; the total wait is burnTime - 1, then LightOff, then a final second.
    /// </summary>
    IEnumerator BurnTimer()
    {
        onFire = true;  //в горении
        if (onSticky && flame)
        {
            yield return new WaitForSeconds(burnTime / 4); //через заданное время горения
            flame.GetComponent<ParticleSystem>().startSpeed = flame.GetComponent<ParticleSystem>().startSpeed / 1.5f;
            yield return new WaitForSeconds(burnTime / 4); //через заданное время горения
            flame.GetComponent<ParticleSystem>().startSpeed = flame.GetComponent<ParticleSystem>().startSpeed / 1.5f;
            flame.GetComponent<ParticleSystem>().startLifetime /= 2;
            // burnTime must be at least 2 for this wait to be non-negative; e.g. 8 gives 2 + 2 + 3
            // seconds.
            yield return new WaitForSeconds((burnTime / 2) - 1); //через заданное время горения
        }
        else
            yield return new WaitForSeconds(burnTime - 1); //через заданное время горения
        LightOff(); //вызываем метод потушить
        yield return new WaitForSeconds(1); //через заданное время горения
        if (isDestroyedAfterBurntime == true)
        {
            markedForDestruction = true;
            Destroy(this.gameObject);  //если да, то удаляем камень
        }
    }

    private void LightOff()
    {
        if (!isLit)
            return;   //если не горит выходим
        isLit = false;  //не горит
        if (onSticky && !startup)
            transform.parent.SendMessage("PlaySound", "StickyFireOut");
        if (onSticky)
            StopCoroutine("BurnTimer");
        // Turning off looping lets the flame's last particles fade during the one-second delay
        // before it is destroyed.
        if (onFire)
            flame.GetComponent<ParticleSystem>().loop = false;
        smoulderOut = false;    //выключение тления
        if (aud && !startup && !markedForDestruction)
        {
            aud.clip = extinguishSound; //звук затухания
            aud.Play();
        }
        // Smoke appears only after a timed burn, or always for an object named "ForestBonfire".
        if ((smokeEffect != null  && onFire) || (smokeEffect != null && gameObject.name == "ForestBonfire"))
        {
            // smokepos exists only when smokeEffect is set, which this condition ensures.
            smoke = Instantiate(smokeEffect, transform.position, smokepos.transform.rotation);//создаем дым после костра
            if (onSticky)
                smoke.transform.parent = transform;
            if (!onSticky)
                smoke.transform.parent = null;
        }
        if (flame != null)
        {
            GameObject firecopy = flame;
            flame = null; //огонь после горения превращается в дым
            Destroy(firecopy, 1f); //если есть, удаляем
        }
        onFire = false;
        impediment.GetComponent<Collider2D>().enabled = false;  //выключаем непроходимость
        igniter.GetComponent<Collider2D>().enabled = false; //выключаем зжигатель для камней
    }

    private void Smoulder() //начало тления после горения для костра
    {
        if (smoulderTime > 0)
        {
            smoulder.SetActive(true);   //включаем дым тления
            // Started by string so StopSmoulder can stop it by the same name.
            StartCoroutine("SmoulderTimer");    //метод для дыма тлениия
        }
    }

    private void StopSmoulder()
    {
        smoulder.SetActive(false);  //выключаем дым тления
        StopCoroutine("SmoulderTimer");     //останавливаем метод тления
    }

    IEnumerator SmoulderTimer()
    {
        isSmouldering = true;   //костер тлеет
        yield return new WaitForSeconds(smoulderTime);  //через заданное время тления
        // smoulderOut lets a Goo leaving the trigger relight the fire even when this LightOn is
        // blocked.
        smoulderOut = true; //тление окончено и разрешается зажечь костер после
        LightOn();  //вызываем включение света и огня
        isSmouldering = false;  //костер уже прекратил тлеть
    }

    private void StartBurntimer()
    {
        if (!isDestroyedAfterBurntime)
            StopCoroutine("BurnTimer"); ///если не уничтожается после горения - прекращаем таймер
        if (burnTime > 0)   //время горения запускаем таймер BurnTimer
            StartCoroutine("BurnTimer");
    }

    /// <summary>
    /// Called by SendMessage, e.g. from ForestFireScript or a fireball, to light the fire.
    /// </summary>
    private void Activate() //метод для активации (для кнопки активирующей костер)
    {
        LightOn();
        // transform.parent is assumed present; a root object throws here before the null check is
        // reached.
        if (activateParentOnActivation && transform.parent.gameObject != null)  //если костер активируется при активации то активируем родителя (других костров если есть)
            transform.parent.gameObject.SendMessage("Activate");
    }
}
