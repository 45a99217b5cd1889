/*
 * Fills a table-row object from one line of cells by matching column names to public instance
 * fields or writable properties. Build walks the header, and ConvertCell turns each cell into the
 * member's type. A bad cell is logged instead of thrown, so that member keeps its previous value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

namespace LocalModels
{
	/// <summary>
	/// 表格一行到对象的填充：按列名找同名的公有字段或属性，把单元格文字转成它的类型。
	/// 列表、字典列保持字符串，由各 DataItem 拆分。
	/// </summary>
	public abstract class BeanBuilder
	{
		/// <summary>
		/// 每个类型的 列名 -> 字段/属性，第一次用到时反射一次
		/// </summary>
		private static readonly Dictionary<Type, Dictionary<string, MemberInfo>> dicTypeMember = new Dictionary<Type, Dictionary<string, MemberInfo>>();

		/// <summary>
		/// 用一行数据填充自己；header 与 cells 按列对应，缺少的单元格按空处理，没有对应成员的列忽略
		/// </summary>
		public void Build(string[] header, string[] cells, int rowIndex)
		{
			// The static cache means reflection runs once per concrete row type.
			Dictionary<string, MemberInfo> dicMember = GetMembers(GetType());
			for (int i = 0; i < header.Length; i++)
			{
				// Lookup is case-sensitive, so a column must match the member name exactly.
				if (!dicMember.TryGetValue(header[i], out MemberInfo member))
				{
					continue;
				}
				// A short row, such as 3 cells under a 5-column header, treats columns 4 and 5 as
				// empty, which gives 0, false or an empty string.
				string cell = i < cells.Length ? cells[i] : string.Empty;
				try
				{
					if (member is FieldInfo field)
					{
						field.SetValue(this, ConvertCell(cell, field.FieldType));
					}
					else if (member is PropertyInfo property)
					{
						property.SetValue(this, ConvertCell(cell, property.PropertyType));
					}
				}
				catch (Exception e)
				{
					// 坏的单元格只留默认值，报出表名、行和列
					Debug.LogError(string.Format("表 {0} 第{1}行 {2} 列的值 \"{3}\" 无法转换：{4}", GetType().Name, rowIndex, header[i], cell, e.Message));
				}
			}
		}

		private static Dictionary<string, MemberInfo> GetMembers(Type type)
		{
			if (dicTypeMember.TryGetValue(type, out Dictionary<string, MemberInfo> dicMember))
			{
				return dicMember;
			}
			dicMember = new Dictionary<string, MemberInfo>();
			foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				dicMember[field.Name] = field;
			}
			foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				// Indexers and read-only properties are left out because they can't take a single
				// cell value.
				if (property.CanWrite && property.GetIndexParameters().Length == 0)
				{
					dicMember[property.Name] = property;
				}
			}
			dicTypeMember[type] = dicMember;
			return dicMember;
		}

		/// <summary>
		/// 数字按不变区域解析（小数点为 '.'），空单元格是 0 / false / 空字符串
		/// </summary>
		private static object ConvertCell(string cell, Type type)
		{
			// Strings return before the blank check, so a blank string column yields the cell text
			// rather than null.
			if (type == typeof(string))
			{
				return cell;
			}
			if (string.IsNullOrEmpty(cell))
			{
				// Blank value types get their default, for example 0 for int. Blank reference
				// types get null.
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			}
			if (type == typeof(int))
			{
				// The invariant culture parses '1.5' the same way on any device locale. int.Parse
				// throws on '1.5', and Build catches and logs that.
				return int.Parse(cell, NumberStyles.Integer, CultureInfo.InvariantCulture);
			}
			if (type == typeof(float))
			{
				return float.Parse(cell, NumberStyles.Float, CultureInfo.InvariantCulture);
			}
			if (type == typeof(bool))
			{
				// 表里的布尔写 1/0，也认 true/false
				if (int.TryParse(cell, NumberStyles.Integer, CultureInfo.InvariantCulture, out int number))
				{
					// So '1' and '2' are true and '0' is false.
					return number != 0;
				}
				return bool.Parse(cell);
			}
			if (type.IsEnum)
			{
				// Enum.Parse accepts a member name or a numeric string, and it is case-sensitive.
				return Enum.Parse(type, cell);
			}
			// Every other type falls back to Convert.ChangeType, which throws for types it can't
			// convert.
			return Convert.ChangeType(cell, type, CultureInfo.InvariantCulture);
		}
	}
}
