/*
 * Holds signal classification flags and a switching matrix that records, for each ScSceneType,
 * whether WNR, BF, NR and TR are on. The matrix starts from a fixed default table and is indexed
 * by the scene type's integer value.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
	public class DspSettingSignalClassificationMetadata
	{
		#region Constructors

		public DspSettingSignalClassificationMetadata()
		{
		}

		#endregion Constructors

		#region Properties

		public bool Switching { get; set; }

		public bool HighSilence { get; set; }

		public bool Fast { get; set; }

		public bool Logging { get; set; } = true;

		public ScSwitchingMode SwitchingMode { get; set; }

		/// <summary>
		/// Unlike the getter-only sections elsewhere, this has a setter, so the whole matrix can be
		/// swapped out; a new one starts with the default table.
		/// </summary>
		public SwitchingMatrixIndexer SwitchingMatrix { get; set; } = new SwitchingMatrixIndexer();

		public bool OnTelecoil { get; set; } = true;

		public bool SwitchForSilence { get; set; }

		public bool LeaveWnrIndependent { get; set; }

		#endregion

		#region HelperClasses

		public struct SceneProperties
		{
			public bool WNR { get; set; }
			public bool BF { get; set; }
			public bool NR { get; set; }
			public bool TR { get; set; }
		}

		public class SwitchingMatrixIndexer
		{
			public SwitchingMatrixIndexer()
			{
				// One slot per ScSceneType name; the enum values must run from 0 up without gaps,
				// since they are used directly as indexes.
				matrix = new SceneProperties[System.Enum.GetNames(typeof(ScSceneType)).Length];

				// Rows follow scene type values and columns are WNR, BF, NR and TR; for example,
				// row 3 turns on WNR, BF and NR but not TR. The table has six rows, so ScSceneType
				// may have at most six members, valued 0 to 5.
				bool[,] defaults = new bool[,]
				{
					{ true, false, false, false },
					{ true, true, true, true },
					{ true, false, false, false },
					{ true, true, true, false },
					{ true, true, true, true },
					{ false, false, false, false },
				};

				foreach (var element in System.Enum.GetValues(typeof(ScSceneType)))
				{
					var type = (int)element;
					matrix[type] = new SceneProperties
					{
						WNR = defaults[type, 0],
						BF  = defaults[type, 1],
						NR  = defaults[type, 2],
						TR  = defaults[type, 3],
					};
				}
			}

			#region Methods
			/// <summary>
			/// SceneProperties is a struct, so the getter returns a copy: changing a field of that
			/// copy leaves the matrix unchanged. To change a scene, assign a whole value back
			/// through the setter.
			/// </summary>
			public SceneProperties this[ScSceneType mode]
			{
				get { return matrix[(int)mode]; }
				set { matrix[(int)mode] = value; }
			}
			#endregion Methods
			#region Fields

			readonly SceneProperties[] matrix;

			#endregion Fields
		}

		#endregion
	}
}
