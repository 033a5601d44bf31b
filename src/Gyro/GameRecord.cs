/*
 * Holds one recorded run of a sphere and converts it to and from a single text line. Encode writes
 * fourteen '#'-separated fields: format version, sphere model as an int, handling and top speed
 * with five decimals, and game time with three. Then come positions, angular velocities and ground
 * normals in turn, each as its sampling interval, decimal precision and sample list. The string
 * constructor reads the same fields in the same order, so both must change together. A failed
 * parse gives an invalid record with empty lists instead of throwing.
 */
namespace Gyro
{	
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Text;
	using UnityEngine;

	public class GameRecord
	{		
		private const char delimiterProps   = '#';
		private const char delimiterArray   = '|';
		private const char delimiterVector3 = ',';

		public GyroSphereModels sphereModel;		// int
		public float sphereHandling;				// down to 5 digits (100000) - 5B
		public float sphereTopSpeed;				// down to 5 digits (100000) - 5B
		public float gameTimeInSeconds;				// stored with 3 decimals

		public List<Vector3> positions;				// stored with position precision
		public List<Vector3> angularVelocities;		// stored with angularVelocity precision
		public List<Vector3> groundNormals;			// stored with groundNormal precision

		/// <summary>
		/// Written first and read back as is; parsing does not depend on its value.
		/// </summary>
		public int formatVersion				= 1;
		
		/// <summary>
		/// Each Rezolution is how many fixed steps lie between two samples of its list; each
		/// Precision is how many decimals of every vector component survive encoding.
		/// </summary>
		public int positionRezolution			= 1;
		public int positionPrecision			= 3;
		public int angularVelocityRezolution	= 1;
		public int angularVelocityPrecision		= 3;
		public int groundNormalRezolution		= 1;
		public int groundNormalPrecision		= 3;

		public GameRecord()
		{
			positions			= new List<Vector3>();
			angularVelocities	= new List<Vector3>();
			groundNormals		= new List<Vector3>();

			isValid = true;
		}
		
		/// <summary>
		/// Non-ASCII bytes decode as '?', which fails number parsing and yields an invalid record.
		/// </summary>
		public GameRecord(byte[] data):this(Encoding.ASCII.GetString(data))
		{
		}

		public GameRecord(string encoded)
		{
			// A missing field, a non-numeric value or a null string all land in the catch; fields
			// parsed before the failure keep their values.
			try {
				string[] fields = encoded.Split(delimiterProps);

				int currentField = 0;
				
				formatVersion = int.Parse(fields[currentField++]);
				
				sphereModel   = (GyroSphereModels)int.Parse(fields[currentField++]);
				// Read and written with the invariant culture, so a record reads the same on any device.
				sphereHandling = float.Parse(fields[currentField++], CultureInfo.InvariantCulture);
				sphereTopSpeed = float.Parse(fields[currentField++], CultureInfo.InvariantCulture);
				gameTimeInSeconds = float.Parse(fields[currentField++], CultureInfo.InvariantCulture);
				
				positionRezolution    = int.Parse(fields[currentField++]);
				positionPrecision     = int.Parse(fields[currentField++]);
				
				// Decodes with the precision stored in the record itself, read from the field just
				// before the list.
				positions = DecodeVector3List(fields[currentField++], positionPrecision);

				angularVelocityRezolution    = int.Parse(fields[currentField++]);
				angularVelocityPrecision     = int.Parse(fields[currentField++]);

				angularVelocities = DecodeVector3List(fields[currentField++], angularVelocityPrecision);

				groundNormalRezolution    = int.Parse(fields[currentField++]);
				groundNormalPrecision     = int.Parse(fields[currentField++]);
				
				groundNormals = DecodeVector3List(fields[currentField++], groundNormalPrecision);

				isValid = true;
			} catch (Exception e) {
				Debug.Log("Game Record not valid: " + e + "\n" + encoded);
				// Empty lists rather than null, so code that reads the samples of an invalid
				// record does not need null checks.
				positions			= new List<Vector3>();
				angularVelocities	= new List<Vector3>();
				groundNormals		= new List<Vector3>();

				isValid = false;
			}
		}
		
		public bool isValid { get; private set; }
		
		/// <summary>
		/// Empties only the three sample lists; scalar fields, intervals and precisions stay as
		/// set.
		/// </summary>
		public void Clear()
		{
			positions.Clear();
			angularVelocities.Clear();
			groundNormals.Clear();
		}

		public string Encode()
		{
			string[] fields = new string[14];

			int currentField = 0;

			fields[currentField++] = formatVersion.ToString();

			fields[currentField++] = ((int)sphereModel).ToString();
			// Invariant culture keeps '.' as the decimal mark, so it never collides with the
			// delimiters; 12.5 is written as "12.50000".
			fields[currentField++] = sphereHandling.ToString("F5", CultureInfo.InvariantCulture);
			fields[currentField++] = sphereTopSpeed.ToString("F5", CultureInfo.InvariantCulture);
			fields[currentField++] = gameTimeInSeconds.ToString("F3", CultureInfo.InvariantCulture);

			fields[currentField++] = positionRezolution.ToString();
			fields[currentField++] = positionPrecision.ToString();
			fields[currentField++] = EncodeVector3List(positions, positionPrecision);

			fields[currentField++] = angularVelocityRezolution.ToString();
			fields[currentField++] = angularVelocityPrecision.ToString();
			fields[currentField++] = EncodeVector3List(angularVelocities, angularVelocityPrecision);

			fields[currentField++] = groundNormalRezolution.ToString();
			fields[currentField++] = groundNormalPrecision.ToString();
			fields[currentField++] = EncodeVector3List(groundNormals, groundNormalPrecision);

			return string.Join(delimiterProps.ToString(), fields);
		}

		public byte[] EncodeAsByteArray_UNUSED()
		{
			return Encoding.ASCII.GetBytes(Encode());
		}

		private string EncodeVector3List(List<Vector3> list, int precision)
		{
			string[] fields = new string[list.Count];

			for (int i=0; i<list.Count; i++) {
				fields[i] = EncodeVector3(list[i], precision);
			}

			return string.Join(delimiterArray.ToString(), fields);
		}

		private List<Vector3> DecodeVector3List(string encoded, int precision)
		{
			List<Vector3> result = new List<Vector3>();

			// An empty list is encoded as "", which is read back as no fields.
			string[] fields = encoded.Length == 0 ? new string[0] : encoded.Split(delimiterArray);

			foreach (string field in fields) {
				result.Add(DecodeVector3(field, precision));
			}

			return result;
		}

		/// <summary>
		/// Each component becomes an integer scaled by 10^precision and rounded: with precision 3,
		/// (1.23456, -0.5, 2) becomes "1235,-500,2000", so anything below 0.001 is lost.
		/// </summary>
		private string EncodeVector3(Vector3 vector, int precision)
		{
			float precisionMultiplier = Mathf.Pow(10, precision);

			StringBuilder builder = new StringBuilder();
			builder.Append(Mathf.RoundToInt(vector.x * precisionMultiplier).ToString(CultureInfo.InvariantCulture));
			builder.Append(delimiterVector3);
			builder.Append(Mathf.RoundToInt(vector.y * precisionMultiplier).ToString(CultureInfo.InvariantCulture));
			builder.Append(delimiterVector3);
			builder.Append(Mathf.RoundToInt(vector.z * precisionMultiplier).ToString(CultureInfo.InvariantCulture));
			
			return builder.ToString();
		}

		/// <summary>
		/// Divides each part by 10^precision: "1235,-500,2000" at precision 3 gives (1.235, -0.5,
		/// 2); fewer than three parts throws, which the string constructor turns into an invalid
		/// record.
		/// </summary>
		private Vector3 DecodeVector3(string encoded, int precision)
		{
			float precisionMultiplier = Mathf.Pow(10, precision);

			string[] fields = encoded.Split(delimiterVector3);

			Vector3 vector = Vector3.zero;
			vector.x = int.Parse(fields[0], CultureInfo.InvariantCulture) / precisionMultiplier;
			vector.y = int.Parse(fields[1], CultureInfo.InvariantCulture) / precisionMultiplier;
			vector.z = int.Parse(fields[2], CultureInfo.InvariantCulture) / precisionMultiplier;
			
			return vector;
		}
	}
}
