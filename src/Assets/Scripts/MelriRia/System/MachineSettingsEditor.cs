using System;
using System.Linq;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;

namespace MelriRia
{
	public class MachineSettingsEditor : MonoBehaviour 
	{
		public MachineSettingsData machineSettingsData;

		void Start () 
		{
		}

		void Update () 
		{	
		}

		private String readMachineTag() 
		{
			MachineSettings machineSettings = GetComponent<MachineSettings>();
			String machineTag = String.Empty;
			if (machineSettings != null) 
			{
				machineTag = machineSettings.MACHINE_TAG;
			}
			return machineTag;
		}

		/// <summary>
		/// save the current settings information to file
		/// the file is the same used to load the information from
		/// </summary>
		public void Save()
		{
			String machineTag = readMachineTag();

			if (String.IsNullOrEmpty(machineTag)) 
			{
				Debug.Log("Can't save the machine settings, machineTag is not defined.");
				return;
			}

			String fullPath = String.Format("Assets/Content/{0}/MachineSettings.xml", machineTag);

			Debug.Log(String.Format("Saving machine settings to {0}", fullPath));

			XmlSerializer serializer = new XmlSerializer(typeof(MachineSettingsData));
			StreamWriter streamWriter = new StreamWriter(fullPath);
			serializer.Serialize(streamWriter, machineSettingsData);
			
			streamWriter.Close();
		}

		/// <summary>
		/// load settings from file
		/// file is fetched based on the machine tag, as in every other content related tool
		/// </summary>
		public void Load()
		{
			String machineTag = readMachineTag();
			if (String.IsNullOrEmpty(machineTag)) 
			{
				Debug.Log("Can't load the machine settings, machineTag is not defined.");
				return;
			}
			String fullPath = String.Format("Assets/Content/{0}/MachineSettings.xml", machineTag);

			Debug.Log(String.Format("Loading machine settings from {0}", fullPath));

			XmlSerializer serializer = new XmlSerializer(typeof(MachineSettingsData));

			StreamReader streamReader = new StreamReader(fullPath);
			machineSettingsData = (MachineSettingsData) serializer.Deserialize(streamReader);
			streamReader.Close();
		}
	}
}
