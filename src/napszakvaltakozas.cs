using UnityEngine;
using UnityEngine.Rendering;

#if UNITY_EDITOR
using UnityEditor;
#endif
public class napszakvaltakozas : MonoBehaviour
{
    public AudioSource DayAmbientSound;
    public AudioSource NightAmbientSound;

    public float dayAmbientSoundVolumeDay;
    public float dayAmbientSoundVolumeNight;
    public float nightAmbientSoundVolumeDay;
    public float nightAmbientSoundVolumeNight;

    public float tempDay;
    public float tempNight;
    public float tempAddNoon;
    public float temp;
    public float heatHazeTempMax;
    public float heatHazeTempMin;
    public float heathaze;
    public Material Mheathaze;
    public float fogDensityDay;
    public float fogDensityNight;
    public Color dayFogColor;
    public Color nightFogColor;
    public Light Sun;
    public Color daySkyGroundColor;
    public Color nightSkyGroundColor;
    public Gradient color;
    public Color dayColor;
    public Color nightColor;
    public Color dawnColor;
    public Color duskColor;
    public float colorDelay;
    public float tekerve;
    public float tekeres;
    public float tekeresSpeed;
    public float tekeresHelp;
    public bool minute;
    public float daytime;
    public float nighttime;
    public float reggelTime;
    public float esteTime;
    public float dayIntensity;
    public float nightIntensity;
    public float noonIntensity;
    public float dayAmbient;
    public float nightAmbient;
    public float minReflection;
    public float maxReflection;
    public float maxExposure;
    public float minExposure;
    public float t;
    public float dayAngleMin;
    public float dayAngleMax;
    public float midnightAngleR;
    public float midnightAngleE;
    public float ambient;
    public float angle;
    public float angle2;
    public float minMoonAngle;
    public float maxMoonAngle;
    public float moonAngle;
    public float startTime;
    public float dt;
    public float nt;
    public float rt;
    public float et;
    public bool reggeledik;
    public bool nappal;
    public bool esteledik;
    public bool este;
    public float time;
    public float lerp;
    public float exposure;
    public float starSpeed;

    public ParticleSystem stars;
    public ParticleSystem.MainModule sm;

    public ParticleSystem stars2;
    public ParticleSystem.MainModule sm2;

    public Material starMaterial;

    public Color starColorDay;
    public Color starColorNight;

    public bool stop;

    public Gradient atmosphereThickness;

    mainscript m;

    public GameObject sunFlare;

    public Material planeTrailMaterial;
    public Color planeTrailColorDay;
    public Color planeTrailColorNight;

    void Start()
    {
        m = mainscript.M;
        if (minute)
        {
            dt = daytime * 60f;
            nt = nighttime * 60f;
            rt = reggelTime * 60f;
            et = esteTime * 60f;
        }
        else
        {
            dt = daytime;
            nt = nighttime;
            rt = reggelTime;
            et = esteTime;
        }
        if (!m.load) { tekeres = dt * 0.2f; }

        sm = stars.main;
    }

    void FixedUpdate()
    {
        if (stars.particleCount > 0)
            sm.simulationSpeed = 0f;
        stars.transform.Rotate(new Vector3(starSpeed * Time.fixedDeltaTime + tekerve, 0, 0), Space.Self);
        stars2.transform.Rotate(new Vector3(starSpeed * Time.fixedDeltaTime + tekerve, 0, 0), Space.Self);

        time = Time.timeSinceLevelLoad;

        if (minute)
        {
            dt = daytime * 60f;
            nt = nighttime * 60f;
            rt = reggelTime * 60f;
            et = esteTime * 60f;
        }
        else
        {
            dt = daytime;
            nt = nighttime;
            rt = reggelTime;
            et = esteTime;
        }

        tekeresHelp = reggeledik ? rt : nappal ? dt : este ? nt : et;

        tekerve = 0;
        if (m.cheatmode)
        {
            tekerve = Input.GetButton("timevissza") ? -tekeresSpeed * Time.fixedDeltaTime * tekeresHelp : Input.GetButton("timeelore") ? tekeresSpeed * Time.fixedDeltaTime * (tekeresHelp) : 0;
            tekeres += tekerve;
        }

        if (m.sleeping)
        {
            tekerve = (m.sleepTimeInGame / m.sleepRealTime) * Time.fixedDeltaTime * 0.5f;
            tekeres += tekerve;
        }

        t = time + tekeres - startTime;

        if (t > dt + nt) { startTime = time + tekeres; }
        if (t < 0) { startTime = time + tekeres - (dt + nt); }

        if (t > dt) { Este(); m.TurnLamps(true); }
        else if (t > (dt - et)) { Esteledik(); m.TurnLamps(lerp > 0.5f); }
        else if (t > rt) { Nappal(); m.TurnLamps(false); }
        else { Reggeledik(); m.TurnLamps(lerp < 0.5f); }

        
        if (este)
        {
            Sun.transform.localEulerAngles = new Vector3(moonAngle, 0, 0);
        }
        else
        {
            Sun.transform.eulerAngles = new Vector3(angle, angle2, 0);
        }
        RenderSettings.ambientLight = new Color(ambient, ambient, ambient, 1f);

        RenderSettings.reflectionIntensity = Mathf.Lerp(minReflection, maxReflection, Mathf.InverseLerp(0, dayAmbient, ambient));

        RenderSettings.skybox.SetFloat("_Exposure", exposure);
        RenderSettings.skybox.SetFloat("_AtmosphereThickness", este ? 0f : nappal ? 1f : atmosphereThickness.Evaluate(esteledik ? lerp : 1 - lerp).r * 255);

        sunFlare.SetActive(!este);

        RenderSettings.fogDensity = nappal ? fogDensityDay : (este ? fogDensityNight : (reggeledik ? Mathf.Lerp(fogDensityNight, fogDensityDay, Mathf.InverseLerp(0, 0.5f, lerp)) : Mathf.Lerp(fogDensityDay, fogDensityNight, Mathf.InverseLerp(0.5f, 1, lerp))));
        RenderSettings.fogColor = nappal ? dayFogColor : (este ? nightFogColor : (reggeledik ? Color.Lerp(nightFogColor, dayFogColor, Mathf.InverseLerp(0.5f, 1, lerp)) : Color.Lerp(dayFogColor, nightFogColor, Mathf.InverseLerp(0, 0.5f, lerp))));

        temp = nappal ? tempDay+Mathf.Lerp(0, tempAddNoon, Mathf.InverseLerp(0.30f, 0.55f, lerp)) + (Mathf.Lerp(tempAddNoon, 0, Mathf.InverseLerp(0.7f, 0.9f, lerp)) - tempAddNoon) : (este ? tempNight : (reggeledik ? Mathf.Lerp(tempNight, tempDay, lerp) : Mathf.Lerp(tempDay, tempNight, lerp)));
        heathaze = Mathf.InverseLerp(heatHazeTempMin, heatHazeTempMax, temp * 2f);
        Mheathaze.SetFloat("_Weight", heathaze);

        DayAmbientSound.volume = nappal ? dayAmbientSoundVolumeDay : (este ? dayAmbientSoundVolumeNight : (reggeledik ? Mathf.Lerp(dayAmbientSoundVolumeNight, dayAmbientSoundVolumeDay, lerp) : Mathf.Lerp(dayAmbientSoundVolumeDay, dayAmbientSoundVolumeNight, lerp)));
        NightAmbientSound.volume = nappal ? nightAmbientSoundVolumeDay : (este ? nightAmbientSoundVolumeNight : (reggeledik ? Mathf.Lerp(nightAmbientSoundVolumeNight, nightAmbientSoundVolumeDay, lerp) : Mathf.Lerp(nightAmbientSoundVolumeDay, nightAmbientSoundVolumeNight, lerp)));
    }

    public void Este()
    {
        reggeledik = false; nappal = false; esteledik = false; este = true;
        if (!stop) { lerp = Mathf.InverseLerp(dt, dt + nt, t); }
        angle = midnightAngleE;
        angle2 = 0f;
        Sun.intensity = nightIntensity;
        Sun.color = color.Evaluate(1);
        ambient = nightAmbient;
        moonAngle = Mathf.Lerp(minMoonAngle, maxMoonAngle, lerp);
        exposure = maxExposure;
        starMaterial.color = starColorNight;
        RenderSettings.skybox.SetColor("_GroundColor", nightSkyGroundColor);
        planeTrailMaterial.color = planeTrailColorNight;
    }

    public void Nappal()
    {
        reggeledik = false; nappal = true; esteledik = false; este = false;
        if (!stop) { lerp = Mathf.InverseLerp(rt, dt - et, t); }
        angle = Mathf.Lerp(dayAngleMin, dayAngleMax, lerp);
        angle2 = 60f;
        Sun.color = color.Evaluate(0f);
        ambient = dayAmbient;
        exposure = maxExposure;
        Sun.intensity = Mathf.Lerp(noonIntensity, dayIntensity, Mathf.Max(Mathf.InverseLerp(0.45f, 0.35f, lerp), Mathf.InverseLerp(0.55f, 0.7f, lerp)));
        starMaterial.color = starColorDay;
        RenderSettings.skybox.SetColor("_GroundColor", daySkyGroundColor);
        planeTrailMaterial.color = planeTrailColorDay;
    }

    public void Esteledik()
    {
        reggeledik = false; nappal = false; esteledik = true; este = false;
        if (!stop) { lerp = Mathf.InverseLerp(dt - et, dt, t); }
        ambient = Mathf.Lerp(dayAmbient, nightAmbient, lerp);
        angle = Mathf.Lerp(dayAngleMax, midnightAngleE, lerp);
        moonAngle = minMoonAngle;
        Sun.intensity = Mathf.Lerp(dayIntensity, 0, lerp);
        angle2 = Mathf.Lerp(60f, 0f, lerp);
        Sun.color = color.Evaluate(lerp);
        exposure = Mathf.Lerp(maxExposure, minExposure, lerp);
        starMaterial.color = Color.Lerp(starColorDay, starColorNight, lerp);
        RenderSettings.skybox.SetColor("_GroundColor", Color.Lerp(daySkyGroundColor, nightSkyGroundColor, lerp));
        planeTrailMaterial.color = Color.Lerp(planeTrailColorDay, planeTrailColorNight, lerp);
    }

    public void Reggeledik()
    {
        reggeledik = true; nappal = false; esteledik = false; este = false;
        if (!stop) { lerp = Mathf.InverseLerp(0, rt, t); }
        ambient = Mathf.Lerp(nightAmbient, dayAmbient, lerp);
        angle = Mathf.Lerp(midnightAngleR, dayAngleMin, lerp);
        moonAngle = maxMoonAngle;
        Sun.intensity = Mathf.Lerp(0, dayIntensity, lerp);
        angle2 = Mathf.Lerp(0f, 60f, lerp);
        Sun.color = color.Evaluate(1-lerp);
        exposure = Mathf.Lerp(minExposure, maxExposure, lerp);
        starMaterial.color = Color.Lerp(starColorNight, starColorDay, lerp);
        RenderSettings.skybox.SetColor("_GroundColor", Color.Lerp(nightSkyGroundColor, daySkyGroundColor, lerp));
        planeTrailMaterial.color = Color.Lerp(planeTrailColorNight, planeTrailColorDay, lerp);
    }
}
