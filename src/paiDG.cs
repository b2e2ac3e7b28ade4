/*
 * Declares registration kinds and callbacks that report a registration result code.
 */
using UnityEngine;

public enum Reg_Type
{
    REG_PHONE = 1,
    REG_EMAIL = 2
}

public delegate void RegistResult(Reg_Type regtype, int result);
public delegate void RegistPhoneCodeResult(Reg_Type regtype, int result, string userid, string phoneCode);
