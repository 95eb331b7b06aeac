/*
 * Cools an engine on each Cool call. It first maps the part's condition state to cooling strength,
 * fan boost, fan spin and leak rate. It then switches the fan by engine temperature and computes a
 * cooling value from thermostat opening and coolant level. That value changes engine.temp through
 * mainscript.M.calcTempChange, and the coolant tank loses fluid while the thermostat is open.
 */
using UnityEngine;

public class coolantTankscript : MonoBehaviour {

    public bool fanOnWhenEngineRuns;

    public float maxValue;
    public float maxFanValue;
    public float maxFanSpeed;
    public float maxFluidLoss;

    public float selectedValue;
    public float selectedFanSpeed;
    public float selectedFanValue;
    public float selectedFluidLoss;

    public Transform Fan;
    public partconditionscript condition;

    public tankscript coolant;

    public float minThermostatTemp;
    public float maxThermostatTemp;
    public float fanOnTemp;
    public float fanOffTemp;
    public bool fanOn;


    public float ThermostatValue;
    public float value;

    /// <summary>
    /// The caller passes speed as airflow. A running fan adds selectedFanValue and guarantees at
    /// least that much: speed 10 with fan value 5 gives 15, and speed 0 gives 5.
    /// </summary>
    public void Cool(float speed,enginescript engine) {
        ConditionRefresh();
        // Between fanOffTemp and fanOnTemp the fan keeps its previous state, so it does not
        // flicker around one threshold.
        if (engine.temp>fanOnTemp || fanOnWhenEngineRuns) {
            fanOn = true;
            speed = Mathf.Clamp(speed + selectedFanValue, selectedFanValue, mainscript.M.maxCarVelocity);
        }else if (engine.temp<fanOffTemp) {
            fanOn = false;
        }
        ThermostatValue = Mathf.InverseLerp(minThermostatTemp,maxThermostatTemp,engine.temp);
        float coolantShare = Mathf.Max(coolant.F.h2o, coolant.F.blood);
        // Coolant level counts fully from half capacity: maxC 10 and C 2.5 give 0.5. The
        // water-or-blood share is held between 0.5 and 1.
        value = selectedValue *ThermostatValue * Mathf.InverseLerp(0, coolant.F.maxC*0.5f, coolant.F.C) * Mathf.Clamp(coolantShare,0.5f,1f);
        engine.temp += mainscript.M.calcTempChange(engine.temp,speed, value);
        if (fanOn && Fan!= null) {
            Fan.Rotate(0, 0, selectedFanSpeed*Time.deltaTime);
        }

        // selectedFluidLoss is a per-minute loss at a fully open thermostat. The clamp then keeps
        // C between 0 and maxC.
        coolant.F.C -= selectedFluidLoss/60*Time.deltaTime*ThermostatValue;
        coolant.F.C = Mathf.Clamp(coolant.F.C, 0, coolant.F.maxC);
    }

    public void ConditionRefresh() {
        // States 0 to 4 step from full performance down to the worst, and any other state keeps
        // the last selections. Example: state 2 with maxValue 100 gives a selectedValue of 50.
        switch (condition.state) {
            case 0:
                selectedValue = maxValue;
                selectedFanSpeed = maxFanSpeed;
                selectedFluidLoss = 0;
                selectedFanValue = maxFanValue;
                break;
            case 1:
                selectedValue = maxValue*0.75f;
                selectedFanSpeed = maxFanSpeed*0.8f;
                selectedFluidLoss = maxFluidLoss*0.125f;
                selectedFanValue = maxFanValue*0.9f;
                break;
            case 2:
                selectedValue = maxValue * 0.5f;
                selectedFanSpeed = maxFanSpeed * 0.6f;
                selectedFluidLoss = maxFluidLoss * 0.25f;
                selectedFanValue = maxFanValue * 0.8f;
                break;
            case 3:
                selectedValue = maxValue * 0.25f;
                selectedFanSpeed = maxFanSpeed * 0.4f;
                selectedFluidLoss = maxFluidLoss * 0.5f;
                selectedFanValue = maxFanValue * 0.7f;
                break;
            case 4:
                selectedValue = maxValue * 0.125f;
                selectedFanSpeed = maxFanSpeed * 0.2f;
                selectedFluidLoss = maxFluidLoss * 1f;
                selectedFanValue = maxFanValue * 0.6f;
                break;
        }
    }

}
