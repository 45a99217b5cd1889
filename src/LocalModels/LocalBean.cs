namespace LocalModels
{
	/// <summary>
	/// 本地配置表的一行。DataModuleManger 为每个子类载入一张表，文件名就是子类名
	/// （ExcelData/&lt;类名&gt;.bytes），所以子类改名要同时改表名。
	/// </summary>
	public abstract class LocalBean : BeanBuilder
	{
	}
}
