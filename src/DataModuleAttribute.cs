using System;
/// <summary>
/// 数据模块attribute
/// </summary>
public class DataModuleAttribute : Attribute
{
    
}
