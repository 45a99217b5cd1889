/*
 * Lazily turns one tab-separated table into a row list and a key index. Both public getters call
 * Load first. Load reads the text DataModuleManger already holds and runs Parse, which builds each
 * row through BeanBuilder.Build. It then indexes the rows with GetBeanKey.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace LocalModels
{
	/// <summary>
	/// 一张本地配置表。第一次查询时解析 DataModuleManger 已载入的同名表
	/// （制表符分隔的 UTF-8 文本，首行是字段名，之后每行一条），保持行序。
	/// 主键可以重复（如寻物关卡按章节），按主键查找返回第一行。
	/// </summary>
	public abstract class LocalModel<TBean, TKey> where TBean : BeanBuilder
	{
		/// <summary>
		/// listBean doubles as the loaded flag, so Load assigns it last.
		/// </summary>
		private List<TBean> listBean;
		private IList<TBean> readOnlyBean;
		private Dictionary<TKey, TBean> dicBean;

		/// <summary>
		/// 新建一行的对象
		/// </summary>
		protected abstract BeanBuilder GetBuilder();

		/// <summary>
		/// 一行的主键
		/// </summary>
		protected abstract TKey GetBeanKey(TBean bean);

		public TBean GetElementById(TKey key)
		{
			Load();
			// A null key or an unknown key returns null instead of throwing.
			if (key != null && dicBean.TryGetValue(key, out TBean bean))
			{
				return bean;
			}
			return null;
		}

		public IList<TBean> GetAllElement()
		{
			Load();
			// Callers get a read-only wrapper over the row list, so they can't add or remove rows.
			return readOnlyBean;
		}

		private void Load()
		{
			if (listBean != null)
			{
				return;
			}
			string tableName = typeof(TBean).Name;
			List<TBean> list = new List<TBean>();
			Dictionary<TKey, TBean> dic = new Dictionary<TKey, TBean>();
			TextAsset textAsset = DataModuleManger.getInstance.GetTextAssetData(tableName);
			// A missing table is logged, and the model still ends up loaded as empty, so later
			// calls don't retry.
			if (textAsset == null)
			{
				Debug.LogError("配置表没有载入：" + tableName);
			}
			else
			{
				Parse(textAsset.text, list);
			}
			foreach (TBean bean in list)
			{
				TKey key = GetBeanKey(bean);
				// 重复的主键保留第一行
				if (key != null && !dic.ContainsKey(key))
				{
					dic[key] = bean;
				}
			}
			dicBean = dic;
			readOnlyBean = new ReadOnlyCollection<TBean>(list);
			listBean = list;
		}

		private void Parse(string text, List<TBean> list)
		{
			if (string.IsNullOrEmpty(text))
			{
				return;
			}
			string[] lines = text.Split('\n');
			string[] header = null;
			for (int i = 0; i < lines.Length; i++)
			{
				// This handles both \n and \r\n line endings. The byte-order mark is stripped only
				// from the first line.
				string line = lines[i].TrimEnd('\r');
				if (i == 0)
				{
					line = line.TrimStart('\uFEFF');
				}
				// Blank lines are skipped anywhere, including before the header.
				if (line.Trim().Length == 0)
				{
					continue;
				}
				string[] cells = line.Split('\t');
				for (int j = 0; j < cells.Length; j++)
				{
					cells[j] = cells[j].Trim();
				}
				if (header == null)
				{
					header = cells;
					continue;
				}
				// If GetBuilder returns something other than TBean, a new TBean is made with its
				// parameterless constructor.
				TBean bean = GetBuilder() as TBean ?? Activator.CreateInstance<TBean>();
				// i + 1 is the 1-based file line, so the line right under the header, at index 1,
				// is reported as row 2.
				bean.Build(header, cells, i + 1);
				list.Add(bean);
			}
		}
	}
}
