using System;
using System.Collections;
using System.Data;
using System.IO;

namespace Sollevo
{
	/// <summary>
	/// The client's options and connection profiles, kept in one settings file in the user's
	/// application-data folder, and the list of presentations on the device.
	/// </summary>
	public class OptionsData
	{
		/// <summary>
		/// What a key does in the presentation window. formOptions fills its combos from
		/// functionality and casts the index back, so both keep this order.
		/// </summary>
		public enum Functions
		{
			Next,
			Prev,
			Draw,
			Color,
			DrawingType,
			Delete,
			DeleteAll,
			SwitchPresentation,
			StopPresenttion,
			GoToSlide
		}

		public static string[] functionality =
		{
			"Next",
			"Previous",
			"Draw on / off",
			"Pen / Color",
			"Type of drawing",
			"Delete drawings on slide",
			"Delete all drawings",
			"Switch presentation",
			"Stop presentation",
			"Go to slide"
		};

		internal static string SettingsFile
		{
			get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SollevoClient.xml"); }
		}

		/// <summary>The options saved by name; each is a field of this class.</summary>
		private static readonly string[] saved = { "filepath", "IsStartSimultaneously", "IncludeViewers", "Online", "Offline", "Enter", "Up", "Down", "Right", "Left", "Key1", "Key2", "Key3", "Key4" };

		public DataTable userTable = new DataTable("Profile");
		/// <summary>Names of the presentation folders under filepath.</summary>
		public ArrayList arrPresentations = new ArrayList();
		public string filepath = "/Program Files/Presentations";
		public bool IsStartSimultaneously = false;
		public bool IncludeViewers = false;
		public int Online = 1;
		public int Offline = 1;
		public Functions Enter = Functions.Draw;
		public Functions Up = Functions.Prev;
		public Functions Down = Functions.Next;
		public Functions Right = Functions.Next;
		public Functions Left = Functions.Prev;
		public Functions Key1 = Functions.Color;
		public Functions Key2 = Functions.Delete;
		public Functions Key3 = Functions.SwitchPresentation;
		public Functions Key4 = Functions.StopPresenttion;

		public OptionsData()
		{
			userTable.Columns.Add("ProfileName", typeof(string));
			userTable.Columns.Add("UserName", typeof(string));
			userTable.Columns.Add("Ip", typeof(string));
			userTable.Columns.Add("Port", typeof(string));
		}

		/// <summary>Reads the settings file, if there is one, and the presentations folder.</summary>
		internal static OptionsData Load()
		{
			OptionsData data = new OptionsData();
			if (File.Exists(SettingsFile))
			{
				DataSet settings = new DataSet();
				settings.ReadXml(SettingsFile, XmlReadMode.ReadSchema);
				DataRow options = settings.Tables["Options"].Rows[0];
				foreach (string name in saved)
				{
					System.Reflection.FieldInfo field = typeof(OptionsData).GetField(name);
					string value = (string)options[name];
					field.SetValue(data, field.FieldType.IsEnum ? Enum.Parse(field.FieldType, value) : Convert.ChangeType(value, field.FieldType));
				}
				// Rows are added rather than read in place, so a profile deleted in the editor
				// leaves the table at once.
				foreach (DataRow row in settings.Tables["Profile"].Rows)
					data.userTable.Rows.Add(row.ItemArray);
			}
			if (Directory.Exists(data.filepath))
				foreach (string folder in Directory.GetDirectories(data.filepath))
					data.arrPresentations.Add(Path.GetFileName(folder));
			return data;
		}

		internal void Save()
		{
			DataSet settings = new DataSet("Settings");
			DataTable options = settings.Tables.Add("Options");
			foreach (string name in saved)
				options.Columns.Add(name, typeof(string));
			DataRow row = options.NewRow();
			foreach (string name in saved)
				row[name] = Convert.ToString(typeof(OptionsData).GetField(name).GetValue(this));
			options.Rows.Add(row);
			settings.Tables.Add(userTable.Copy());
			Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));
			settings.WriteXml(SettingsFile, XmlWriteMode.WriteSchema);
		}
	}
}
