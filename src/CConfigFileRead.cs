/*
 * Turns a configuration text back into the database words. read loads the lines, picks the form
 * from the first non-empty line, and passes all the lines to readIni or readValues. readValues
 * collects the numbers after each key in file order. readIni parses sections and keys into a fresh
 * CDbLornerex through its setters, using the helpers numbers, flag, range and band, then
 * serializes it and patches in the version and AGC words. Parse errors of the expected kinds,
 * unreadable files and unknown layouts all end in read, which returns null for them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

/// <summary>
/// Reads back the configuration texts that the devices write: the INI form of the Lornerex
/// devices and the key/value form of the MaxLinear devices.
/// </summary>
internal partial class CConfigFile
{
    /// <summary>
    /// The only section names readIni accepts; a header naming any other section makes the whole
    /// file rejected with null.
    /// </summary>
    private static readonly string[] SECTIONS = { "ODU_VER", "ODU_NAME", "ODU_LO", "ODU_BOOT", "ODU_MASK",
        "ODU_BAND", "ODU_UB_CSS", "ODU_UB_ALIGN", "ODU_FIXED_FREQ" };

    /// <summary>
    /// Returns the database words, or null for a file that is not a configuration text.
    /// </summary>
    private int[] read(string fileName)
    {
        string[] lines;
        try
        {
            // Any failure to read the file, such as a missing file or denied access, is printed
            // and turned into null rather than passed on.
            lines = File.ReadAllLines(fileName);
        }
        catch (Exception e)
        {
            Console.WriteLine("Exception: ({0})", e);
            return null;
        }

        // Only the first line with any words decides the form, since the loop returns on it; a
        // file of blank lines falls through to null.
        foreach (string line in lines)
        {
            string[] words = CStringConverter.split(line);
            if (words.Length == 0) continue;
            try
            {
                // A first word opening with '[' is a section header, so the file is read as INI;
                // any other first word means key/value lines.
                return words[0].StartsWith("[") ? readIni(lines) : readValues(lines);
            }
            catch (Exception e) when (e is FormatException || e is OverflowException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                // Parse errors from the helpers end here, such as a bad number, too few values
                // (IndexOutOfRangeException) or an unknown position name from Enum.Parse
                // (ArgumentException); other exception types are not caught.
                Console.WriteLine("Invalid configuration: ({0})", e.Message);
                return null;
            }
        }
        return null;
    }

    /// <summary>
    /// The MaxLinear form: every number after a key, in the order of the database image (310
    /// words, or 286 for the older image), given in the word order the database loads.
    /// </summary>
    private static int[] readValues(string[] lines)
    {
        List<int> values = new List<int>();
        foreach (string line in lines)
        {
            // Commas and braces become spaces, so a line like KEY {0x10, 20} gives the key
            // followed by its two values.
            string[] words = CStringConverter.split(line.Replace(",", " ").Replace("{", " ").Replace("}", " "));
            if (words.Length == 0) continue;
            // A key with no value means the text is not in this form, so the whole file is
            // rejected.
            if (words.Length == 1) return null;
            for (int i = 1; i < words.Length; i++)
            {
                // Only a lowercase 0x prefix selects hex. Hex parsing keeps the bit pattern, so
                // 0xFFFFFFFF gives -1, and more than eight hex digits throw OverflowException,
                // which read catches.
                values.Add(words[i].StartsWith("0x")
                    ? int.Parse(words[i].Substring(2), NumberStyles.HexNumber)
                    : int.Parse(words[i], CultureInfo.InvariantCulture));
            }
        }
        // The count is checked against the byte sizes of the two images, at four bytes a word; any
        // other count rejects the file.
        if (values.Count * 4 != CDbMaxlinear.SIZE && values.Count * 4 != CDbMaxlinear.SIZE_RC15) return null;
        return CSerialize.swap(values.ToArray());
    }

    private static int[] numbers(string value)
    {
        string[] parts = value.Split(',');
        int[] numbers = new int[parts.Length];
        // Parts may have spaces around them, but an empty part, as in "1,,2", throws
        // FormatException.
        for (int i = 0; i < parts.Length; i++) numbers[i] = int.Parse(parts[i].Trim(), CultureInfo.InvariantCulture);
        return numbers;
    }

    private static bool flag(string value)
    {
        // Only the exact lowercase words are accepted; "Yes" or "1" throws.
        if (value == "yes") return true;
        if (value == "no") return false;
        throw new FormatException("yes or no expected: " + value);
    }

    /// <summary>
    /// A list of one-based user bands, such as "1-8,10"; "0" is none.
    /// </summary>
    private static List<int> range(string value)
    {
        List<int> bands = new List<int>();
        // Example: "1-3,5" gives 0, 1, 2 and 4; a single number is a range whose two ends are the
        // same.
        if (value == "0") return bands;
        foreach (string part in value.Split(','))
        {
            string[] ends = part.Split('-');
            int first = int.Parse(ends[0], CultureInfo.InvariantCulture);
            int last = int.Parse(ends[ends.Length - 1], CultureInfo.InvariantCulture);
            // Both ends are parsed before this check, so "1-2-3" fails here after reading 1 and 3;
            // a reversed range such as "5-3" passes and adds nothing.
            if (ends.Length > 2 || first < 1 || last > CDbLornerex.UB_MAX) throw new FormatException("bad range: " + value);
            for (int ub = first; ub <= last; ub++) bands.Add(ub - 1);
        }
        return bands;
    }

    /// <summary>
    /// The user band of a key such as UB3 or FREQ3, zero-based.
    /// </summary>
    private static int band(string key, string prefix)
    {
        // A key without the prefix counts as band 0 and fails the range check; UB3 gives 2.
        int ub = key.StartsWith(prefix) ? int.Parse(key.Substring(prefix.Length), CultureInfo.InvariantCulture) : 0;
        if (ub < 1 || ub > CDbLornerex.UB_MAX) throw new FormatException("bad key: " + key);
        return ub - 1;
    }

    /// <summary>
    /// The Lornerex INI form, set field by field through the database's own setters.
    /// </summary>
    private static int[] readIni(string[] lines)
    {
        CDbLornerex db = new CDbLornerex();
        string section = null;
        int version = 0;
        int agc = 0;

        foreach (string text in lines)
        {
            // Everything after the first ';' is dropped as a comment, even inside a quoted name.
            string line = text.Split(';')[0].Trim();
            if (line.Length == 0) continue;
            if (line.StartsWith("["))
            {
                section = line.Trim('[', ']');
                // Brackets are trimmed from both ends, so "[ODU_LO]" gives ODU_LO; an unknown
                // section rejects the file.
                if (Array.IndexOf(SECTIONS, section) < 0) return null;
                continue;
            }
            int equal = line.IndexOf('=');
            // A key line before the first section header, or a line without '=', rejects the file.
            if (equal < 0 || section == null) return null;
            string key = line.Substring(0, equal).Trim();
            string value = line.Substring(equal + 1).Trim();
            int[] v;

            // Section and key are joined so that one switch covers the fixed keys; keys of the
            // indexed sections fall through to default.
            switch (section + "/" + key)
            {
            case "ODU_VER/version":
                v = numbers(value);
                // The four numbers are packed high byte first, so "1,2,3,4" gives 0x01020304. The
                // result is kept apart and written into word 0 only after serialization.
                version = (v[0] << 24) | (v[1] << 16) | (v[2] << 8) | v[3];
                break;
            case "ODU_NAME/name":
                // A quoted name keeps the text up to the closing quote; an unquoted one is taken
                // whole.
                string name = value.StartsWith("\"") ? value.Substring(1).Split('"')[0] : value;
                sbyte[] chars = new sbyte[name.Length];
                for (int i = 0; i < name.Length; i++) chars[i] = (sbyte)name[i];
                db.odu_name = chars;
                break;
            case "ODU_LO/stb":
                v = numbers(value);
                // The first number is the low band oscillator, the second the high band one.
                db.set_odu_stblo(BAND.LOW, v[0]);
                db.set_odu_stblo(BAND.HIGH, v[1]);
                break;
            case "ODU_LO/input_a":
            case "ODU_LO/input_b":
                v = numbers(value);
                POSITION pos = (key == "input_a") ? POSITION.A : POSITION.B;
                db.set_odu_inlo(BAND.LOW, pos, v[0]);
                db.set_odu_inlo(BAND.HIGH, pos, v[1]);
                break;
            case "ODU_BOOT/fixed_css": db.odu_boot_fixed_css = flag(value); break;
            case "ODU_BOOT/persistent_css": db.odu_boot_persistent_css = flag(value); break;
            case "ODU_BOOT/ignore_494_607": db.odu_boot_ignore_494_607 = flag(value); break;
            case "ODU_BOOT/legacy_mode": db.odu_boot_legacy_mode = flag(value); break;
            case "ODU_BOOT/diseqc_mask": db.odu_boot_diseqc_mask = numbers(value)[0]; break;
            case "ODU_BOOT/output_mask": db.odu_boot_output_mask = numbers(value)[0]; break;
            case "ODU_BOOT/hsamp_input": db.odu_boot_hsamp_input = flag(value); break;
            case "ODU_BOOT/hsamp_output": db.odu_boot_hsamp_output = flag(value); break;
            case "ODU_BOOT/agc_freeze_universal": db.odu_boot_agc_freeze_universal = flag(value); break;
            case "ODU_BOOT/agc_freeze_css": db.odu_boot_agc_freeze_css = flag(value); break;
            case "ODU_BOOT/dac_atten": db.odu_boot_dac_atten = numbers(value)[0]; break;
            case "ODU_BOOT/bs_not_cs": db.odu_boot_bs_not_cs = flag(value); break;
            // The AGC input is not set on the database; it is kept for word 12 of the result.
            case "ODU_BOOT/agc_input": agc = numbers(value)[0]; break;
            case "ODU_BOOT/sat_cd": db.odu_boot_sat_cd = flag(value); break;
            // Mask entries only set bits; user bands that are not listed keep what the new
            // database holds.
            case "ODU_MASK/default": foreach (int ub in range(value)) db.set_odu_css_default(ub, true); break;
            case "ODU_MASK/50494": foreach (int ub in range(value)) db.set_odu_css_50494(ub, true); break;
            case "ODU_MASK/50607": foreach (int ub in range(value)) db.set_odu_css_50607(ub, true); break;
            case "ODU_MASK/css_map_607": foreach (int ub in range(value)) db.set_odu_css_mask(ub, true); break;
            case "ODU_BAND/map":
                v = numbers(value);
                // Exactly the first eight numbers are used. Fewer throw IndexOutOfRangeException,
                // which read turns into null, and extra ones are ignored.
                for (int i = 0; i < 8; i++) db.set_odu_ports(i, v[i]);
                break;
            default:
                if (section == "ODU_UB_CSS")
                {
                    // Each UBn line lists frequency, group, bandwidth and pin, in that order.
                    int ub = band(key, "UB");
                    v = numbers(value);
                    db.set_odu_ubx_freq(ub, v[0]);
                    db.set_odu_ubx_group(ub, v[1]);
                    db.set_odu_ubx_bandwidth(ub, v[2]);
                    db.set_odu_ubx_pin(ub, v[3]);
                }
                else if (section == "ODU_UB_ALIGN")
                {
                    int ub = band(key, "UB");
                    // The line lists frequency, AGC and bandwidth. The AGC value in the middle is
                    // set last, into bits 21 to 31, so 5 becomes 0x00A00000.
                    v = numbers(value);
                    db.set_odu_align_freq(ub, v[0]);
                    db.set_odu_align_bandwidth(ub, v[2]);
                    // The AGC value has no setter of its own: it fills the top 11 bits.
                    db.set_odu_align(ub, db.get_odu_align(ub) | ((v[1] & 0x7ff) << 21));
                }
                else if (section == "ODU_FIXED_FREQ")
                {
                    int ub = band(key, "FREQ");
                    string[] parts = value.Split(',');
                    // The line is position, frequency and polarization; any third field other than
                    // H or V rejects the file.
                    if (parts.Length != 3 || (parts[2] != "H" && parts[2] != "V")) return null;
                    // The position comes first: the transponder is stored relative to its oscillator.
                    db.set_odu_freqx_pos(ub, (POSITION)Enum.Parse(typeof(POSITION), parts[0]));
                    db.set_odu_freqx_polarity(ub, (parts[2] == "H") ? POLARIZATION.HORIZONTAL : POLARIZATION.VERTICAL);
                    db[ub] = int.Parse(parts[1], CultureInfo.InvariantCulture);
                }
                else
                {
                    // An unknown key in any of the fixed sections rejects the file.
                    return null;
                }
                break;
            }
        }

        // The database is serialized into words, then words 0 and 12 are overwritten with the
        // version and AGC input read above; each stays 0 when its key is absent.
        int[] words = CSerialize.serialize(db.serialize());
        words[0] = version;
        words[12] = agc;
        return words;
    }
}
