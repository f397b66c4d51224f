/*
 * Keeps the data-logging records held in EEPROM: one system record, an "always" record with a
 * mirror copy, a "switchable" record with a mirror copy, and five switchable-setting records, each
 * with its own mirror. Reading loads both copies of each pair and notes which ones parse. When
 * both parse, it keeps the copy whose time field is larger. Repair rewrites the system record if
 * it failed to parse, and rewrites the failed copy of any pair from the copy that did parse.
 * During ReadAllSegmentsOptimized, the levelingEeprom field is swapped to a cached instance and
 * restored afterwards; every read and write goes through the virtual EepromRead and EepromWrite,
 * which use that field. ProgramLogOpus4 is a plain data holder with a copy constructor.
 */
namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Opus4.DataLogging
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Threading;
    using Dradedor.Legacy.SignalProcessing.Asp2.Banks;
    using Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets;
    using Common;
    using Welsarex.Priririo.Finetuner.Core.Common;
    using Processors.Eeproms;
    using Dradedor.Legacy.Core.Hardware.Processors.Asp2;

    public partial class Opus4DatalogSegmentManager
    {
        /// <summary>
        /// Base driver given to the constructor; levelingEeprom is reset to this instance after a
        /// cached read.
        /// </summary>
        private readonly Eeprom datalogEeprom;
        /// <summary>
        /// Target of every EepromRead and EepromWrite call; for the duration of
        /// ReadAllSegmentsOptimized it points at a cached instance instead of the base driver.
        /// </summary>
        private Eeprom levelingEeprom;

        #region Properties withput reading

        /// <summary>
        /// Holds the system record; ReadSystemEeprom parses into this instance, while repair and
        /// ResetAll replace it with a new instance.
        /// </summary>
        private DataLoggingSystemEepromParameterSet lookupTableLogsSystemEeprom =
            new DataLoggingSystemEepromParameterSet();

        public DataLoggingSystemEepromParameterSet DataLoggingEeprom
        {
            get => this.lookupTableLogsSystemEeprom;
            private set => this.lookupTableLogsSystemEeprom = value;

        }

        /// <summary>
        /// ReadSystemEeprom sets this from whether the image parsed; SetLogSystemEepromValidFlag
        /// and ResetAll set it from whether their write succeeded.
        /// </summary>
        private bool dataLoggingEepromValid;

        public bool DataLoggingEepromValid
        {
            get => this.dataLoggingEepromValid;
            private set => this.dataLoggingEepromValid = value;
        }

        /// <summary>
        /// Holds whichever "always" copy ReadAlways selected, or a default set if neither copy
        /// parsed.
        /// </summary>
        private DataLoggingAlwaysParameterSet dataLoggingAlways = new DataLoggingAlwaysParameterSet();

        public DataLoggingAlwaysParameterSet DataLoggingAlways
        {
            get => this.dataLoggingAlways;
            private set => this.dataLoggingAlways = value;
        }

        /// <summary>
        /// Validity of the primary copy and the mirror copy of the "always" record, in that order,
        /// as found by the last read or write.
        /// </summary>
        private bool alwaysLogFirstStructValid;
        private bool alwaysLogSecondStructValid;

        /// <summary>
        /// True when at least one of the two copies parsed, so a single bad copy still counts as
        /// valid data.
        /// </summary>
        public bool IsDataLoggingAlwaysValid => this.alwaysLogFirstStructValid || this.alwaysLogSecondStructValid;

        /// <summary>
        /// Holds whichever "switchable" copy ReadSwitchable selected, or a default set if neither
        /// copy parsed.
        /// </summary>
        private DataLoggingSwitchableParameterSet dataLoggingSwitchable = new DataLoggingSwitchableParameterSet();

        public DataLoggingSwitchableParameterSet DataLoggingSwitchable
        {
            get => this.dataLoggingSwitchable;
            private set => this.dataLoggingSwitchable = value;
        }

        /// <summary>
        /// Validity of the primary "switchable" copy; together with secondStructValid it decides
        /// what RepairOrClone does for this pair.
        /// </summary>
        private bool firstStructValid;

        private bool secondStructValid;

        /// <summary>
        /// True when at least one of the two "switchable" copies parsed.
        /// </summary>
        public bool IsDataLoggingSwitchableValid => this.firstStructValid || this.secondStructValid;

        /// <summary>
        /// Five slots, one per switchable-setting record. Length is used as the loop bound in
        /// SetEepromCached, RepairIFNecesary and ReadSwitchableSetting, and each index is also used
        /// on both EepromConstants setting address arrays, so those arrays need at least five
        /// entries. The array itself is readonly, but ReadSwitchableSetting replaces its elements.
        /// </summary>
        private readonly DataLoggingSwitchableSettingParameterSet[] _dataLoggingSwitchableSetting =
            {
                new DataLoggingSwitchableSettingParameterSet(),
                new DataLoggingSwitchableSettingParameterSet(),
                new DataLoggingSwitchableSettingParameterSet(),
                new DataLoggingSwitchableSettingParameterSet(),
                new DataLoggingSwitchableSettingParameterSet()
            };

        /// <summary>
        /// Returns the live array rather than a copy, so a caller sees later reads and can replace
        /// slots.
        /// </summary>
        public DataLoggingSwitchableSettingParameterSet[] DataLoggingSwitchableSetting
        {
            get => this._dataLoggingSwitchableSetting;
        }

        /// <summary>
        /// Per-slot validity of the primary and mirror setting copies, indexed in parallel with the
        /// setting slots; RepairIFNecesary passes the elements by ref.
        /// </summary>
        private readonly bool[] _firstSwitchableStructValid =
            new bool[5];
        private readonly bool[] _secondSwitchableStructValid =
            new bool[5];

        #endregion

        /// <summary>
        /// Both EEPROM fields start out as the same instance; only ReadAllSegmentsOptimized makes
        /// them differ, and only for its own duration.
        /// </summary>
        public Opus4DatalogSegmentManager(Eeprom eeprom)
        {
            // The datalog EEPROM is only used for reading during data logging execution. Data logging parameters
            // should never be written to the datalog EEPROM during data logging execution at runtime.
            this.datalogEeprom = eeprom;

            // The leveling EEPROM is used for both reading and writing, and it supports caching for speeding up
            // performance. Both the leveling EEPROM and the datalog EEPROM currently use the same Dradedor EEPROM
            // driver instance, but this could change in the future.
            this.levelingEeprom = eeprom;
        }

        /// <summary>
        /// Reads through the cached path and then repairs. By the time repair runs, the finally
        /// block has already restored levelingEeprom to the base driver, so repair writes do not go
        /// to the cached instance. The byte array returned by the read is discarded here.
        /// </summary>
        public void ReadAndRepairAllSegments()
        {
            this.ReadAllSegmentsOptimized();
            this.RepairIFNecesary();
        }

        /// <summary>
        /// Reads every record straight through levelingEeprom without building a cache, in the
        /// order system, always, switchable, settings, and does no repair. The order matches the
        /// steps inside ReadAllSegmentsOptimized.
        /// </summary>
        public void ReadAllSegments(CancellationToken cancellationToken = default(CancellationToken))
        {
            this.ReadSystemEeprom(cancellationToken);
            this.ReadAlways(cancellationToken);
            this.ReadSwitchable(cancellationToken);
            this.ReadSwitchableSetting(cancellationToken);
        }

        /// <summary>
        /// Liest alle Datalog-Segmente und gibt die Daten als Byte-Array zurück
        /// Verwendet optimiertes Batch-Read mit interner Cache-Unterstützung
        /// </summary>
        /// <param name="cancellationToken">Abbruch-Token für laufendes Lesen</param>
        /// <returns>Byte-Array mit allen Datalog-Segment-Daten</returns>
        public byte[] ReadAllSegmentsOptimized(CancellationToken cancellationToken = default(CancellationToken))
        {
            // Schritt 1: Aktiviere optimierten Cache für Batch-Operationen
            var stopwatch = new Stopwatch();
            // The stopwatch is stopped as the first step inside the try block, so the logged time
            // covers only building the cache.
            stopwatch.Restart();

            // If building the cache throws, the exception leaves before the try block, so the
            // finally does not run; the field keeps its earlier value.
            this.levelingEeprom = this.SetEepromCached(cancellationToken);

            // returnData is assigned only inside the try block, so any exception there propagates
            // after the finally and no partial array is returned.
            byte[] returnData;
            // The finally restores the base driver even when a read inside throws, including a
            // cancellation from the token.
            try
            {
                // The raw byte range is read from the cached instance before the parameter sets
                // are parsed, so both the returned bytes and the parsed sets come from the same
                // cache contents.
                stopwatch.Stop();
                PortableLogger.Instance.Info(
                    "Opus4DatalogSegmentManager",
                    string.Format(
                        "{0}: Cache vollständig optimized in: {1} s",
                        nameof(ReadAllSegmentsOptimized),
                        stopwatch.Elapsed.TotalSeconds)
                );

                // Schritt 2: Lese den gesamten Datalog-Speicherbereich als Byte-Array für die Rückgabe

                returnData = this.levelingEeprom.Read(
                    EepromConstants.MemoryRangeAddress_DataLogging,
                    EepromConstants.MemoryRangeSize_DataLogging
                );

                // Schritt 3: Führe normales ReadAllSegments durch (liest die gerade gecachten Daten)
                // Dies konvertiert Byte-Arrays in strukturierte Parameter-Sets
                this.ReadSystemEeprom(cancellationToken);
                // Runs in the same order as ReadAllSegments; these reads now reach the cached
                // instance through EepromRead.
                this.ReadAlways(cancellationToken);
                this.ReadSwitchable(cancellationToken);
                this.ReadSwitchableSetting(cancellationToken);
            }
            finally
            {
                // Schritt 4: Deaktiviere den optimierten Cache (reset auf Basis-EEPROM)
                this.levelingEeprom = this.datalogEeprom;
            }

            // Schritt 5: Gib die gelesenen Byte-Daten zurück
            return returnData;
        }

        /// <summary>
        /// Cache-Strategie: Builds the leveling EEPROM with a read cache that contains all bytes required
        /// by datalog.
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns>EepromCached leveling EEPROM instance</returns>
        private EepromCached SetEepromCached(CancellationToken cancellationToken = default(CancellationToken))
        {
            // EepromCache with read cache covering all bytes required by datalog.
            var readCachePattern = new List<(int address, int length)>
                               {
                                   // Base structures
                                   ( EepromConstants.DataLoggingSystemEepromAddress,
                                       DataLoggingEeprom.SizeInBits() / Settings.Default.Asp2BitsPerAddress
                                   ),
                                   (
                                       EepromConstants.DataLoggingAlwaysAddress,
                                       new DataLoggingAlwaysParameterSet().SizeInBits() / Settings.Default.Asp2BitsPerAddress
                                   ),
                                   (
                                       EepromConstants.DataLoggingAlwaysMirrorAddress,
                                       new DataLoggingAlwaysParameterSet().SizeInBits() / Settings.Default.Asp2BitsPerAddress
                                   ),
                                   ( EepromConstants.DataLoggingSwitchableAddress,
                                       new DataLoggingSwitchableParameterSet().SizeInBits() / Settings.Default.Asp2BitsPerAddress
                                   ),
                                   ( EepromConstants.DataLoggingSwitchableMirrorAddress,
                                       new DataLoggingSwitchableParameterSet().SizeInBits() / Settings.Default.Asp2BitsPerAddress
                                   ),
                               };

            // Switchable settings
            for (int i = 0; i < this.DataLoggingSwitchableSetting.Length; i++)
            {
                // Each setting slot adds a primary range and a mirror range, so the pattern holds
                // the 5 base ranges plus 10 setting ranges, 15 in total. Each length is the size
                // in bits divided by bits per address; for example, 256 bits at 8 bits per address
                // gives 32 addresses. Integer division drops any remainder bits.
                readCachePattern.Add((
                    EepromConstants.DataLoggingSwitchableSettingAddress[i],
                    new DataLoggingSwitchableSettingParameterSet().SizeInBits() /
                    Settings.Default.Asp2BitsPerAddress
                ));
                readCachePattern.Add((
                    EepromConstants.DataLoggingSwitchableSettingAddressMirror[i],
                    new DataLoggingSwitchableSettingParameterSet().SizeInBits() /
                    Settings.Default.Asp2BitsPerAddress
                ));
            }

            // Return the fully configured leveling EEPROM instance
            var optimizedEeprom = this.datalogEeprom.Read(
                readCachePattern,
                cancellationToken
            );
            // The cached instance comes from the base driver's Read with the range list and the
            // token, not from levelingEeprom.
            return optimizedEeprom;
        }
        
        /// <summary>
        /// Works only from the validity flags and selected sets left by the last read. If no read
        /// has run, every flag is still false: the system record is then rewritten, while
        /// RepairOrClone makes no writes for any pair.
        /// </summary>
        private void RepairIFNecesary()
        {
            // The system record is handled first and on its own, because it has no mirror copy to
            // clone from.
            this.SetLogSystemEepromValidFlag();
            
            // Always
            this.RepairOrClone(
                ref this.alwaysLogFirstStructValid,
                ref this.alwaysLogSecondStructValid,
                EepromConstants.DataLoggingAlwaysAddress,
                EepromConstants.DataLoggingAlwaysMirrorAddress,
                this.DataLoggingAlways);

            // Switchable
            this.RepairOrClone(
                ref this.firstStructValid,
                ref this.secondStructValid,
                EepromConstants.DataLoggingSwitchableAddress,
                EepromConstants.DataLoggingSwitchableMirrorAddress,
                this.DataLoggingSwitchable);

            // SwitchableSetting
            for (int address = 0; address < this.DataLoggingSwitchableSetting.Length; address++)
            {
                // Each setting slot is repaired with its own primary address, mirror address and
                // selected set, all chosen by the same index.
                this.RepairOrClone(
                    ref this._firstSwitchableStructValid[address],
                    ref this._secondSwitchableStructValid[address],
                    EepromConstants.DataLoggingSwitchableSettingAddress[address],
                    EepromConstants.DataLoggingSwitchableSettingAddressMirror[address],
                    this.DataLoggingSwitchableSetting[address]);
            }
        }
                
        /// <summary>
        /// Does nothing if the last read parsed the system record. Otherwise it replaces the record
        /// with a new set that has both error flags set and writes it. Any exception during the
        /// write leaves the flag false and goes to LogException instead of propagating.
        /// </summary>
        private void SetLogSystemEepromValidFlag()
        {
            if (this.DataLoggingEepromValid)
            {
                return;
            }
            this.DataLoggingEeprom = new DataLoggingSystemEepromParameterSet();
            // Both flags are set before CreateImage runs, so the written image carries them.
            this.DataLoggingEeprom.ErrorDetectedCannotFix.Set(true);
            this.DataLoggingEeprom.ErrorDetectedPleaseFix.Set(true);
            try
            {
                this.EepromWrite(
                    EepromConstants.DataLoggingSystemEepromAddress,
                    this.DataLoggingEeprom.CreateImage(true)
                );
                // The flag becomes true only after the write returns, so it reflects the EEPROM
                // contents rather than the in-memory set.
                this.DataLoggingEepromValid = true;
            }
            catch(Exception)
            {
                this.DataLoggingEepromValid = false;
                this.LogException("Error while setting data logging leveling flag");
            }
        }
        
        /// <summary>
        /// Acts only when exactly one copy is valid; if both are valid or both invalid, nothing is
        /// written. For example, first valid and second invalid makes CloneStruct write defaultBank
        /// to secondAddress, and the second flag takes its result. The ref parameters write the
        /// result straight back into the fields or array elements. When only one copy parsed, the
        /// read step selected that copy, so defaultBank holds its contents.
        /// </summary>
        private void RepairOrClone(
            ref bool firstStructValid,
            ref bool secondStructValid,
            int firstAddress,
            int secondAddress,
            Bank defaultBank)
        {
            if (firstStructValid && !secondStructValid)
            {
                secondStructValid = this.CloneStruct(secondAddress, defaultBank);
            }
            else if (!firstStructValid && secondStructValid)
            {
                firstStructValid = this.CloneStruct(firstAddress, defaultBank);
            }
        }

        /// <summary>
        /// Writes three images of the same length to one address, in order: a fill of one fixed
        /// byte, a fill of zeros, then the real image. It returns true only if all three writes
        /// finish. An IOException returns false; other exception types are not caught here.
        /// </summary>
        private bool CloneStruct(int address, Bank bank)
        {
            var image = bank.CreateImage(true);
            // Taking the length from the real image makes the two fill writes cover exactly the
            // bytes the structure occupies.
            var length = image.Length;

            try
            {
                this.EepromWrite(address, this.GenerateExistingOldTimestampImage(length));
                this.EepromWrite(address, this.GenerateExistingOldCrcImage(length));
                this.EepromWrite(address, image);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }

        private byte[] GenerateExistingOldTimestampImage(int length)
        {
            // Fill image of the given length using the fixed byte shown.
            return this.GenerateByteArrayWithPattern(length, 0x24);
        }

        private byte[] GenerateExistingOldCrcImage(int length)
        {
            // Fill image of the given length made of zero bytes.
            return this.GenerateByteArrayWithPattern(length, 0x00);
        }
        
        /// <summary>
        /// Returns a new array of the given length with every byte set to the pattern; a length of
        /// 0 gives an empty array.
        /// </summary>
        private byte[] GenerateByteArrayWithPattern(int length, byte pattern)
        {
            var image = new byte[length];

            for(int i = 0; i < length; i++)
            {
                image[i] = pattern;
            }
            return image;
        }


        #region Reading
        /// <summary>
        /// Parses into the existing system record instance rather than a new one. An
        /// ArgumentException from SetFromImage marks the record invalid; exceptions from the read
        /// itself are not caught.
        /// </summary>
        private void ReadSystemEeprom(CancellationToken cancellationToken = default(CancellationToken))
        {
            var image = this.EepromRead(
                EepromConstants.DataLoggingSystemEepromAddress,
                this.DataLoggingEeprom.SizeInBits() / Settings.Default.Asp2BitsPerAddress,
                cancellationToken
            );
            try
            {
                this.DataLoggingEeprom.SetFromImage(image, true);
                // The flag becomes true only after SetFromImage returns without throwing.
                this.DataLoggingEepromValid = true;
            }
            catch(ArgumentException)
            {
                this.DataLoggingEepromValid = false;
            }
        }

        /// <summary>
        /// Parses both copies into new instances, so a copy that fails to parse never replaces the
        /// current selection. It then selects a copy by validity and MasterTime.
        /// </summary>
        private void ReadAlways(CancellationToken cancellationToken = default(CancellationToken))
        {
            var firstStructure = new DataLoggingAlwaysParameterSet();
            var secondStructure = new DataLoggingAlwaysParameterSet();
            
            this.alwaysLogFirstStructValid = this.ReadStructFromEeprom(
                firstStructure,
                EepromConstants.DataLoggingAlwaysAddress,
                cancellationToken);

            this.alwaysLogSecondStructValid = this.ReadStructFromEeprom(
                secondStructure,
                EepromConstants.DataLoggingAlwaysMirrorAddress,
                cancellationToken);
            
            if(this.alwaysLogFirstStructValid && this.alwaysLogSecondStructValid)
            {
                // When both copies are valid, the larger MasterTime wins and a tie goes to the
                // primary copy. For example, 120 against 95 picks the primary, 95 against 120
                // picks the mirror, and 100 against 100 picks the primary.
                if(firstStructure.MasterTime.Get() >= secondStructure.MasterTime.Get())
                {
                    this.DataLoggingAlways = firstStructure;
                }
                else
                {
                    this.DataLoggingAlways = secondStructure;
                }
            }
            else if(this.alwaysLogFirstStructValid)
            {
                this.DataLoggingAlways = firstStructure;
                return;
            }
            else if (this.alwaysLogSecondStructValid)
            {
                this.DataLoggingAlways = secondStructure;
                return;
            }
            else
            {
                // Neither copy parsed: defaults are used, and since both flags are false,
                // RepairOrClone will not write this pair.
                this.DataLoggingAlways = new DataLoggingAlwaysParameterSet();
            }
        }
       
        /// <summary>
        /// Same selection as ReadAlways, but it compares DataLastTimeSession and stores flags in
        /// firstStructValid and secondStructValid.
        /// </summary>
        private void ReadSwitchable(CancellationToken cancellationToken = default(CancellationToken))
        {
            var firstStructure = new DataLoggingSwitchableParameterSet();
            var secondStructure = new DataLoggingSwitchableParameterSet();

            this.firstStructValid = this.ReadStructFromEeprom(
                firstStructure,
                EepromConstants.DataLoggingSwitchableAddress,
                cancellationToken);

            this.secondStructValid = this.ReadStructFromEeprom(
                secondStructure,
                EepromConstants.DataLoggingSwitchableMirrorAddress,
                cancellationToken);

            if(this.firstStructValid && this.secondStructValid)
            {
                // The larger DataLastTimeSession wins and a tie goes to the primary copy.
                if(firstStructure.DataLastTimeSession.Get() >= secondStructure.DataLastTimeSession.Get())
                {
                    this.DataLoggingSwitchable = firstStructure;
                }
                else
                {
                    this.DataLoggingSwitchable = secondStructure;
                }
            }
            else if(this.firstStructValid)
            {
                this.DataLoggingSwitchable = firstStructure;
            }
            else if(this.secondStructValid)
            {
                this.DataLoggingSwitchable = secondStructure;
            }
            else
            {
                // Neither copy parsed: a default set is used, and both flags stay false.
                this.DataLoggingSwitchable = new DataLoggingSwitchableParameterSet();
            }
        }

        /// <summary>
        /// For each slot, reads the primary and mirror copies at the addresses with that index,
        /// records both flags, and replaces the slot with the chosen instance. The earlier object
        /// in that slot is not reused.
        /// </summary>
        private void ReadSwitchableSetting(CancellationToken cancellationToken = default(CancellationToken))
        {
            for (int eepromAddressOffset = 0; eepromAddressOffset < this.DataLoggingSwitchableSetting.Length;
                 eepromAddressOffset++)
            {
                var firstStructure = new DataLoggingSwitchableSettingParameterSet();
                var secondStructure = new DataLoggingSwitchableSettingParameterSet();
                
                this._firstSwitchableStructValid[eepromAddressOffset] = this.ReadStructFromEeprom(
                    firstStructure,
                    EepromConstants.DataLoggingSwitchableSettingAddress[eepromAddressOffset],
                    cancellationToken);

                this._secondSwitchableStructValid[eepromAddressOffset] = this.ReadStructFromEeprom(
                    secondStructure,
                    EepromConstants.DataLoggingSwitchableSettingAddressMirror[eepromAddressOffset],
                    cancellationToken);

                if(this._firstSwitchableStructValid[eepromAddressOffset]
                   && this._secondSwitchableStructValid[eepromAddressOffset])
                {
                    // The larger Time wins and a tie goes to the primary copy, matching the other
                    // two record types.
                    if(firstStructure.Time.Get() >= secondStructure.Time.Get())
                    {
                        this.DataLoggingSwitchableSetting[eepromAddressOffset] = firstStructure;
                    }
                    else
                    {
                        this.DataLoggingSwitchableSetting[eepromAddressOffset] = secondStructure;
                    }
                }
                else if(this._firstSwitchableStructValid[eepromAddressOffset])
                {
                    this.DataLoggingSwitchableSetting[eepromAddressOffset] = firstStructure;
                }
                else if(this._secondSwitchableStructValid[eepromAddressOffset])
                {
                    this.DataLoggingSwitchableSetting[eepromAddressOffset] = secondStructure;
                }
                else
                {
                    // Neither copy of this slot parsed: the slot gets a new default set and both
                    // of its flags stay false.
                    this.DataLoggingSwitchableSetting[eepromAddressOffset] =
                        new DataLoggingSwitchableSettingParameterSet();
                }
            }
        }

        /// <summary>
        /// Reads the bank's size in addresses, which is its bits divided by bits per address, and
        /// fills the given bank in place. It returns whether SetFromImage accepted the image; only
        /// an ArgumentException counts as a parse failure.
        /// </summary>
        private bool ReadStructFromEeprom(
            Bank bank,
            int eepromAddress,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            var image = this.EepromRead(
                eepromAddress,
                bank.SizeInBits() / Settings.Default.Asp2BitsPerAddress,
                cancellationToken
            );
            try
            {
                bank.SetFromImage(image, true);
                return true;
            }
            catch(ArgumentException)
            {
                return false;
            }
        }
        
        /// <summary>
        /// Writes the bank's image to the address. It returns false only on an
        /// InvalidOperationException; other exception types are not caught here.
        /// </summary>
        private bool WriteStructToEeprom(Bank bank, int eepromAddress)
        {
            var image = bank.CreateImage(true);
            try
            {
                this.EepromWrite(eepromAddress, image);
                return true;
            }
            catch(InvalidOperationException)
            {
                return false;
            }
        }

        #endregion
        
        #region Reset

        /// <summary>
        /// Calls ResetSwitchableSegments first, then writes a new default system record to its
        /// single address and a new default "always" record to both its primary and mirror
        /// addresses. Each result is stored before the final &amp;&amp; combination, so one failed
        /// write does not stop later writes. The return value is true only if all four steps
        /// succeeded.
        /// </summary>
        public bool ResetAll()
        {
            var statusSwitchableReset = this.ResetSwitchableSegments();

            // Unlike SetLogSystemEepromValidFlag, this writes a default system record with no
            // error flags set.
            this.DataLoggingEeprom = new DataLoggingSystemEepromParameterSet();
            this.DataLoggingEepromValid = this.WriteStructToEeprom(
                this.DataLoggingEeprom,
                EepromConstants.DataLoggingSystemEepromAddress);

            this.DataLoggingAlways = new DataLoggingAlwaysParameterSet();
            this.alwaysLogFirstStructValid = this.WriteStructToEeprom(
                this.DataLoggingAlways,
                EepromConstants.DataLoggingAlwaysAddress);

            // The same default instance is written to the mirror, so both copies hold identical
            // contents after a reset.
            this.alwaysLogSecondStructValid = this.WriteStructToEeprom(
                this.DataLoggingAlways,
                EepromConstants.DataLoggingAlwaysMirrorAddress);

            return statusSwitchableReset
                   && this.DataLoggingEepromValid
                   && this.alwaysLogFirstStructValid
                   && this.alwaysLogSecondStructValid;
        }
        #endregion

        #region EEPROM Access Abstraction (Override for HAL or Testing)

        /// <summary>
        /// Protected method for EEPROM read operations.
        /// Override in derived classes to use a different EEPROM implementation (e.g., HAL-backed).
        /// Default implementation uses levelingEeprom driver instance directly.
        /// </summary>
        protected virtual byte[] EepromRead(int address, int length, CancellationToken cancellationToken = default(CancellationToken)) =>
            this.levelingEeprom.Read(address, length, cancellationToken);

        /// <summary>
        /// Protected method for EEPROM write operations.
        /// Override in derived classes to use a different EEPROM implementation (e.g., HAL-backed).
        /// Default implementation uses levelingEeprom driver instance directly.
        /// </summary>
        protected virtual void EepromWrite(int address, byte[] image)
        {
            // Uses whatever levelingEeprom points to when the call is made. The image length is
            // passed explicitly, so the whole image is written.
            this.levelingEeprom.Write(
                address,
                image,
                image.Length, // Add length param now that it's requierd (not optional any more)
                true
            );
        }
        #endregion

        #region Privat API
        /// <summary>
        /// Hook for reporting an error encountered during data logging segment management operations.
        /// Currently it does not record anything.
        /// </summary>
        /// <param name="message">The specific error message, typically indicating the operation that failed.</param>
        private void LogException(string message)
        {
        }
        #endregion
    }

    /// <summary>
    /// Represents all Opus 4 datalog parameters that should be saved
    /// </summary>
    public class ProgramLogOpus4
    {
        /// <summary>
        /// Leaves every scalar at zero or false and both arrays zero-filled, with 45 and 7 entries.
        /// </summary>
        public ProgramLogOpus4() { }

        /// <summary>
        /// Copies every scalar and gives both arrays new copies through Clone, so later changes to
        /// one object's arrays do not show in the other. A null data argument, or a null array
        /// inside it, causes an exception.
        /// </summary>
        public ProgramLogOpus4(ProgramLogOpus4 data)
        {
            this.BankNumber = data.BankNumber;
            this.DatalogSwitchableSettingCrcError = data.DatalogSwitchableSettingCrcError;
            this.UsageTime = data.UsageTime;
            this.AgcEnabled = data.AgcEnabled;
            this.WindNoiseReductionEnabled = data.WindNoiseReductionEnabled;
            this.AdaptiveBeamformingEnabled = data.AdaptiveBeamformingEnabled;
            this.AbfActivityTime = data.AbfActivityTime;
            this.DaiActivityTime = data.DaiActivityTime;
            this.UartActivityTime = data.UartActivityTime;
            this.WnrActivityTime = data.WnrActivityTime;
            this.SCoilTime = data.SCoilTime;
            this.SMicTime = data.SMicTime;
            this.RcCommandSCoilCount = data.RcCommandSCoilCount;
            this.RcCommandSettingCount = data.RcCommandSettingCount;
            this.RcCommandSMicCount = data.RcCommandSMicCount;
            this.RcCommandThresholdCount = data.RcCommandThresholdCount;
            this.RcCommandVolumeCount = data.RcCommandVolumeCount;
            this.BatteryConsumptionMilliWatts = data.BatteryConsumptionMilliWatts;
            // Clone takes the source length as it is, so a source array of a different size keeps
            // that size in the copy.
            this.ClassificationClassArea = Clone(data.ClassificationClassArea);
            this.PowerEstimationWeightedArea = Clone(data.PowerEstimationWeightedArea);
        }

        private int bankNumber;

        public int BankNumber
        {
            get => this.bankNumber;
            set => this.bankNumber = value;
        }

        private bool datalogSwitchableSettingCrcError;

        public bool DatalogSwitchableSettingCrcError
        {
            get => this.datalogSwitchableSettingCrcError;
            set => this.datalogSwitchableSettingCrcError = value;
        }

        private int usageTime;

        public int UsageTime
        {
            get => this.usageTime;
            set => this.usageTime = value;
        }

        private bool agcEnabled;
        public bool AgcEnabled
        {
            get => this.agcEnabled;
            set => this.agcEnabled = value;
        }

        private bool windNoiseReductionEnabled;
        public bool WindNoiseReductionEnabled
        {
            get => this.windNoiseReductionEnabled;
            set => this.windNoiseReductionEnabled = value;
        }

        private bool adaptiveBeamformingEnabled;
        public bool AdaptiveBeamformingEnabled
        {
            get => this.adaptiveBeamformingEnabled;
            set => this.adaptiveBeamformingEnabled = value;
        }

        private int abfActivityTime;
        public int AbfActivityTime
        {
            get => this.abfActivityTime;
            set => this.abfActivityTime = value;
        }

        private int daiActivityTime;

        public int DaiActivityTime
        {
            get => this.daiActivityTime;
            set => this.daiActivityTime = value;
        }

        private int uartActivityTime;
        public int UartActivityTime
        {
            get => this.uartActivityTime;
            set => this.uartActivityTime = value;
        }

        private int wnrActivityTime;
        public int WnrActivityTime
        {
            get => this.wnrActivityTime;
            set => this.wnrActivityTime = value;
        }

        private int sCoilTime;
        public int SCoilTime
        {
            get => this.sCoilTime;
            set => this.sCoilTime = value;
        }

        private int sMicTime;
        public int SMicTime
        {
            get => this.sMicTime;
            set => this.sMicTime = value;
        }

        private int rcCommandSCoilCount;

        public int RcCommandSCoilCount
        {
            get => this.rcCommandSCoilCount;
            set => this.rcCommandSCoilCount = value;
        }

        private int rcCommandSettingCount;
        public int RcCommandSettingCount
        {
            get => this.rcCommandSettingCount;
            set => this.rcCommandSettingCount = value;
        }

        private int rcCommandSMicCount;
        public int RcCommandSMicCount
        {
            get => this.rcCommandSMicCount;
            set => this.rcCommandSMicCount = value;
        }

        private int rcCommandThresholdCount;

        public int RcCommandThresholdCount
        {
            get => this.rcCommandThresholdCount;
            set => this.rcCommandThresholdCount = value;
        }

        private int rcCommandVolumeCount;

        public int RcCommandVolumeCount
        {
            get => this.rcCommandVolumeCount;
            set => this.rcCommandVolumeCount = value;
        }

        private double batteryConsumptionMilliWatts;

        public double BatteryConsumptionMilliWatts
        {
            get => this.batteryConsumptionMilliWatts;
            set => this.batteryConsumptionMilliWatts = value;
        }

        /// <summary>
        /// 5 × 9 = 45 entries by default; the setter below replaces the array without checking its
        /// length or null.
        /// </summary>
        private int[] classificationClassArea = new int[5 * 9];
        public int[] ClassificationClassArea
        {
            get => this.classificationClassArea;
            set => this.classificationClassArea = value;
        }

        /// <summary>
        /// 7 × 1 = 7 entries by default; like the array above, its setter accepts any array.
        /// </summary>
        private int[] powerEstimationWeightedArea = new int[7 * 1];
        public int[] PowerEstimationWeightedArea
        {
            get => this.powerEstimationWeightedArea;
            set => this.powerEstimationWeightedArea = value;
        }

        /// <summary>
        /// Makes a new array of the same length and copies all elements. For int values this copy
        /// is complete.
        /// </summary>
        private static int[] Clone(int[] source)
        {
            var result = new int[source.Length];
            Array.Copy(source, result, source.Length);
            return result;
        }
    }
}
