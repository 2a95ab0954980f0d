/*
 * Declares the selectable values for the focus motor and the FFC motor.
 */
namespace WpfSDK.SDKDef
{
    public enum FocusMotor { Outside, Inside }

    public enum FFCMotor { A, B }
}
