/*
 * Reads licence limits and feature flags out of byte arrays by masking and shifting bit fields on
 * every access. Key[6] carries the brand and version fields. License carries the client count, the
 * model, the reader, camera and I/O tiers, and the expiration date. It also holds a module bitmask
 * starting at byte 5 and two four-bit class counts per byte starting at byte 8. The constructor
 * sets all three arrays.
 */
using System;

namespace CaldaVan.ISTree
{
    public class ISLicense
    {
        private byte[] Key { get; set; }
        private byte[] License { get; set; }
        private byte[] SMA { get; set; }

	    private String KeyNumber { get; set; }
        private String LicenseNumber { get; set; }
        private String SMANumber { get; set; }

        /// <summary>
        /// The top three bits of Key[6], shifted down, give a value from 0 to 7 that is cast to
        /// Brand.
        /// </summary>
        public Brand Brand
        {
            get
            {
                return (Brand)((Key[6] & 224) >> 5);
            }
        }

        /// <summary>
        /// Bits 2 to 4 are masked but not shifted, so the result is a multiple of 4 from 0 to 28; a
        /// byte of 0x14 gives 20.
        /// </summary>
        public int MajorVersion
        {
            get
            {
                return (Key[6] & 28);
            }
        }

        /// <summary>
        /// The low three bits give a value from 0 to 7.
        /// </summary>
        public int MinorVersion
        {
            get
            {
                return (Key[6] & 7);
            }
        }

        /// <summary>
        /// Uses the whole first byte, so the value is 0 to 255.
        /// </summary>
        public int Clients
        {
            get
            {
                return License[0];
            }
        }

        /// <summary>
        /// Low nibble of License[1], 0 to 15; the high nibble of the same byte is the reader tier.
        /// </summary>
        public int Model
        {
            get
            {
                return License[1] & 15;
            }
        }

        /// <summary>
        /// High-nibble codes 1 to 7 double from 16 up to 1024, while code 0 and codes 8 to 15
        /// return int.MaxValue. For example, License[1] = 0x35 gives code 3, so 64 readers, and
        /// model 5.
        /// </summary>
        public int Readers
        {
            get
            {
                switch ((License[1] & 240) >> 4)
                {
                    case 1:
                        return 16;
                    case 2:
                        return 32;
                    case 3:
                        return 64;
                    case 4:
                        return 128;
                    case 5:
                        return 256;
                    case 6:
                        return 512;
                    case 7:
                        return 1024;
                    default:
                        return int.MaxValue;
                }
            }
        }

        /// <summary>
        /// Low nibble of License[2]: codes 1 to 6 give 16 to 512, and every other code returns
        /// int.MaxValue.
        /// </summary>
        public int Cameras
        {
            get
            {
                switch (License[2] & 15)
                {
                    case 1:
                        return 16;
                    case 2:
                        return 32;
                    case 3:
                        return 64;
                    case 4:
                        return 128;
                    case 5:
                        return 256;
                    case 6:
                        return 512;
                    default:
                        return int.MaxValue;
                }
            }
        }

        /// <summary>
        /// High nibble of License[2]: codes 1 to 6 give 256 to 8192, and every other code returns
        /// int.MaxValue.
        /// </summary>
        public int IO
        {
            get
            {
                switch ((License[2] & 240) >> 4)
                {
                    case 1:
                        return 256;
                    case 2:
                        return 512;
                    case 3:
                        return 1024;
                    case 4:
                        return 2048;
                    case 5:
                        return 4096;
                    case 6:
                        return 8192;
                    default:
                        return int.MaxValue;
                }
            }
        }

        /// <summary>
        /// Year is 2000 plus the low seven bits of License[3]. Month is the low nibble of
        /// License[4] doubled, plus the top bit of License[3]. Day is the high nibble of
        /// License[4]. A low nibble of 3 with top bit 1 gives month 7. A month outside 1 to 12, or
        /// a day of 0 or past the month's end, makes new DateTime throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public DateTime ExpirationDate
        {
            get
            {
                int year = (License[3] & 127) + 2000;
                int month = ((License[4] & 15) << 1) + ((License[3] & 128) >> 7);
                int day = (License[4] & 240) >> 4;
                return new DateTime(year, month, day);
            }
        }

        /// <summary>
        /// Module values index a bitmask starting at License[5], eight modules per byte, so value
        /// 10 tests bit 2 of License[6]. With a 16-byte License, values of 88 or more index past
        /// the array and throw.
        /// </summary>
        public bool ModuleEnabled(Module module)
        {
            int bit = (int)module;
            int index = bit / 8;
            int position = bit % 8;
            return (License[index + 5] & (1 << position)) != 0;
        }

        /// <summary>
        /// Two four-bit counts share each byte from License[8] on. Even values read the low nibble
        /// and odd values the high one, so value 3 reads the high nibble of License[9].
        /// </summary>
        public int ClassCount(DriverClass driverClass)
        {
            int value = (int)driverClass;
            int index = value / 2;
            int half = value % 2;
            if (half == 0)
                return License[index + 8] & 15;
            return (License[index + 8] & 240) >> 4;
        }

        public bool Valid
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The three number strings are only stored. Every property reads the byte arrays set here,
        /// which have fixed contents and are not derived from the strings.
        /// </summary>
        public ISLicense(String keyNumber, String licenseNumber, String smaNumber)
        {
            KeyNumber = keyNumber;
            LicenseNumber = licenseNumber;
            SMANumber = smaNumber;
            Key = new byte[] {1, 2, 3, 4, 5, 6, 0, 0};
            License = new byte[] {0, 1, 0, 255, 255, 255, 1, 0, 1, 0, 0, 0, 0, 0, 0, 0};
            SMA = new byte[16];
        }
    }
}
