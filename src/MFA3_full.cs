/*
 * Reads a text script into a linked list of command nodes and then runs that list against a
 * programmer device and a DiSEqC link, optionally logging each step to a file; CEeprom separately
 * reads length-prefixed records from the I2C EEPROM source. CScript's constructor opens the script
 * and registers six command words with their ICmdHandle parsers. It calls parse to append nodes
 * after a dummy head, and only if parsing succeeds does it call run on that list. Each handler
 * turns one split line into a Node, or null when its arguments are wrong. A Node carries one
 * command kind at a time, chosen by whichever typed property was written last. run walks the list,
 * recursing into repeat blocks, and hands itself to the DiSEqC call as INotify when logging, so
 * onSend and onReceive write into the same log.
 */
#pragma warning disable 108 // new keyword hiding
#pragma warning disable 114 // new keyword hiding
    /// <summary>
    /// Presents EEPROM content as IFile lines. The layout read is a count byte at address 0, then
    /// records, each a length byte followed by that many data bytes. For example, bytes 02 03 a b c
    /// 01 d give Length 2, then lines "abc" and "d", and then null.
    /// </summary>
    public class CEeprom : global::IFile, global::System.IDisposable
    {
        public CEeprom(global::CPic pic)
        {
            global::System.Byte[] len = null;
            m_pic = pic;
            m_addr = 0;
            Position = 0;
            Length = 0;
            // Reads the record count at address 0 and moves m_addr past it. If the read yields
            // other than one byte, Length stays 0, so every readLine returns null.
            len = m_pic.read(global::EEPROM.EEPROM_I2C, m_addr, 1); m_addr += len.Length;
            if (len.Length != 1)
            {
                return;
            }
            Length = len[0];
        }

        /// <summary>
        /// Runs m_dispose only on the managed path, when called from Dispose() with true.
        /// </summary>
        protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                m_dispose();
            }
        }

        
        public virtual int Position
        {
            get
            {
                int ret = m_position;
                return ret;
            }
            set
            {
                m_position = value;
            }
        }

        public virtual int Length
        {
            get
            {
                int ret = m_length;
                return ret;
            }
            set
            {
                m_length = value;
            }
        }

        public virtual global::System.Byte[] read()
        {
            global::System.Byte[] ret = null;
            return ret;
        }

        /// <summary>
        /// Returns the next record and advances both the EEPROM address and the record index. It
        /// returns null when all Length records are read, or when a record length is bad.
        /// </summary>
        public virtual global::System.Byte[] readLine()
        {
            global::System.Byte[] len = null;
            int prev;
            global::System.Byte[] ret;
            global::System.Byte[] data = null;
            if (Length <= Position)
            {
                ret = null;
            }
            else
            {
                len = m_pic.read(global::EEPROM.EEPROM_I2C, m_addr, 1);
                // A short read or a length above 32 ends reading with null. m_addr and Position
                // are left unchanged, so a later call rereads the same length byte.
                if (len.Length != 1 || len[0] > 32)
                {
                    ret = null;
                }
                else
                {
                    m_addr += len.Length;
                    // m_addr moves by the declared length, not by how many bytes the read
                    // returned, so the next length byte is taken from where the layout says it is.
                    data = m_pic.read(global::EEPROM.EEPROM_I2C, m_addr, (int)len[0]); m_addr += len[0];
                    // Position counts records returned, not bytes; readLine compares it with the
                    // record count in Length.
                    prev = Position++;
                    ret = data;
                }
            }
            return ret;
        }

        public virtual void close()
        {
        }
        
        int m_position;
        int m_length;
        global::CPic m_pic;
        /// <summary>
        /// Next EEPROM address to read. It starts at 0 and is past the count byte once the
        /// constructor returns.
        /// </summary>
        int m_addr;

        void m_dispose()
        {
        }

        /// <summary>
        /// Runs the managed cleanup and tells the garbage collector that no finalizer run is needed
        /// for this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            global::System.GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Parses and executes a command script in its constructor. Construction is the whole job, and
    /// the object also serves as the log notifier while run is active.
    /// </summary>
    public class CScript : global::INotify
    {
        public CScript(string filename, global::CPic pic, global::CDiSEqC diseqc)
        {
            global::CScript.Argument[] args;
            global::Node script;
            bool parsed = false;
            global::System.Exception e = null;
            args = null;
            script = null;
            m_sr = null;
            m_sw = null;
            m_pic = pic;
            m_diseqc = diseqc;
            m_line = 0;
            m_log = false;
            try
            {
                m_sr = new global::System.IO.StreamReader(filename);
            }
            catch (global::System.Exception _e_)
            {
                e = _e_;
                global::System.Console.WriteLine("Exception: ({0})", e);
            }
            // If the file cannot be opened, the exception is printed and nothing is parsed, run or
            // shown.
            if (m_sr == null)
            {
                return;
            }
            // Command words and their handlers. parse takes the first entry whose name equals the
            // first word of a line. msleep and sleep share CCmdSleep with multipliers 1 and 1000,
            // so "sleep 2" stores a delay of 2000 and "msleep 2" stores 2.
            args = new global::CScript.Argument[6];
            args[0] = new global::CScript.Argument("diseqc", new global::CCmdDiseqc());
            args[1] = new global::CScript.Argument("msleep", new global::CCmdSleep(1));
            args[2] = new global::CScript.Argument("sleep", new global::CCmdSleep(1000));
            args[3] = new global::CScript.Argument("pic", new global::CCmdPic());
            args[4] = new global::CScript.Argument("log", new global::CCmdLog());
            args[5] = new global::CScript.Argument("frame", new global::CCmdFrame());
            m_args = args;
            // Dummy head node. parse appends the real commands after it, so script.Next is the
            // first command, and it is null for an empty script.
            script = new global::Node();
            try
            {
                // A script with an invalid line is not run at all.
                parsed = parse(script);
                if (parsed)
                {
                    Module1.xq(script.Next, "");
                    run(script.Next);
                }
            }
            finally
            {
                // The script reader and any log file opened by a "file" line are closed even when
                // parse or run throws.
                m_sr.Close();
                if (m_sw != null)
                {
                    m_sw.Close();
                }
            }
            // The done popup needs a successful parse. parse warns on unknown or rejected
            // commands, but a bad repeat count makes it return false without a popup.
            if (parsed)
            {
                global::CPopUp.info("Done");
            }
        }

        /// <summary>
        /// run passes this object to sendReceive only when log is true, and log requires m_sw to be
        /// open, so m_sw is set whenever these notifications reach it.
        /// </summary>
        public virtual void onSend(global::System.Byte[] data)
        {
            m_sw.WriteLine(" -> " + CStringConverter.ToHex(data));
        }

        public virtual void onReceive(global::System.Byte[] data, int size)
        {
            // Writes without a line end; run finishes the line with the [OK] or [ERROR] status
            // after sendReceive returns.
            m_sw.Write("  " + size + " Bytes : " + CStringConverter.ToHex(data, size));
        }
        
        global::System.IO.StreamReader m_sr;
        global::System.IO.StreamWriter m_sw;
        global::CScript.Argument[] m_args;
        global::CPic m_pic;
        global::CDiSEqC m_diseqc;
        /// <summary>
        /// Counts every line read, including empty and "file" lines, so the warning names the
        /// line's position in the file.
        /// </summary>
        int m_line;
        /// <summary>
        /// Logging state switched on by a "file" line and set by log nodes while running. Output is
        /// written only when this is true and m_sw is open.
        /// </summary>
        bool m_log;

        /// <summary>
        /// Pairs a script command word with the handler that builds its node.
        /// </summary>
        class Argument
        {
            public Argument(string _name, global::ICmdHandle _handle)
            {
                name = _name;
                handle = _handle;
            }
            
            public string name;
            public global::ICmdHandle handle;
        }

        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
        bool parse(global::Node node)
        {
            string[] param = null;
            int i;
            bool result;
            bool found;
            global::System.Exception e = null;
            param = CStringConverter.split(m_sr.ReadLine());
            while (param != null)
            {
                // Moves the tail onto the node added by the previous line. Empty and "file" lines
                // add nothing, so the tail stays put.
                if (node.Next != null)
                {
                    node = node.Next;
                }
                else
                {
                }
                m_line += 1;
                if (param.Length != 0)
                {
                    // A repeat line builds a SEQUENCE node whose Sequence is a LOOP head holding
                    // the count. For "repeat 3", the chain becomes tail, then SEQUENCE, and the
                    // SEQUENCE node's Sequence is LOOP(3) followed by the body nodes.
                    if (param[0] == "repeat")
                    {
                        int count = 0;
                        if (global::ICmdHandle.parse(param, 1, ref count) < 0)
                        {
                            result = false;
                            return result;
                        }
                        node.Next = new global::Node();
                        // Writing Sequence marks node.Next as SEQUENCE. Reading Sequence back
                        // returns the inner node, and writing Count on it marks that inner node as
                        // LOOP.
                        node.Next.Sequence = new global::Node();
                        node.Next.Sequence.Count = count;
                        // The recursive call appends the body after the LOOP head and consumes
                        // lines up to the matching "end", so nested repeats nest the same way. On
                        // return, the outer loop advances its tail onto the SEQUENCE node.
                        if (parse(node.Next.Sequence) != true)
                        {
                            result = false;
                            return result;
                        }
                    }
                    else
                    {
                        // "end" closes the current block. At top level it ends parsing with true,
                        // and any lines after it are never read.
                        if (param[0] == "end")
                        {
                            result = true;
                            return result;
                        }
                        else if (param[0] == "file")
                        {
                            // Opening a new log file closes the previous one. If the new one
                            // cannot be created, the exception is printed and nothing is logged.
                            if (m_sw != null)
                            {
                                m_sw.Close();
                            }
                            try
                            {
                                m_sw = new global::System.IO.StreamWriter(param[1]);
                            }
                            catch (global::System.Exception _e_)
                            {
                                e = _e_;
                                global::System.Console.WriteLine("Exception: ({0})", e);
                                m_sw = null;
                            }
                            // Logging is switched on even if the file could not be created. run
                            // also requires m_sw to be set, so nothing is written in that case.
                            m_log = true;
                        }
                        else
                        {
                            found = false;
                            for (i = 0; i < m_args.Length; ++i)
                            {
                                if (param[0] == m_args[i].name)
                                {
                                    // A handler returns null for bad arguments. node.Next then
                                    // stays null, nothing is appended, and the line counts as
                                    // invalid.
                                    node.Next = m_args[i].handle.perform(param);
                                    found = node.Next != null ? true : false;
                                    break;
                                }
                                else
                                {
                                    continue;
                                }
                            }
                            if (!found)
                            {
                                global::CPopUp.warn("Invalid request at line " + m_line);
                                result = false;
                                return result;
                            }
                        }
                    }
                }
                else
                {
                }
                param = CStringConverter.split(m_sr.ReadLine());
            }
            result = true;
            return result;
        }

        void run(global::Node node)
        {
            bool log;
            string picStatus = null;
            int ret;
            int loop;
            global::CFrame cusFrame = null;
            while (node != null)
            {
                // Recomputed for every node, so a "log" node or a newly opened file takes effect
                // from the next node on.
                log = !(m_sw != null && m_log) ? false : true;
                Node.TYPE type = node.Type;
                switch (type)
                {
                    case Node.TYPE.PIC_CONFIG:
                        if (log)
                        {
                            m_sw.WriteLine(node);
                        }
                        else
                        {
                        }
                        // A node holding INVALID is logged but not sent.
                        if (node.PicConfig != global::CFG.INVALID)
                        {
                            m_pic.sendCmd(node.PicConfig);
                        }
                        else
                        {
                        }
                    break;
                    
                    case Node.TYPE.PIC_GET:
                        if (log)
                        {
                            m_sw.Write(node);
                        }
                        else
                        {
                        }
                        // PicGet returns NOTHING unless this is a PIC_GET node; NOTHING matches no
                        // case here.
                        global::GET request = node.PicGet;
                        switch (request)
                        {
                            case global::GET.FIRMWARE:
                                picStatus = CStringConverter.firmware(m_pic.firmware());
                                break;
                            
                            case global::GET.PING:
                                // Gives "Answering" or "NOT Answering".
                                picStatus = (m_pic.ping() ? "" : "NOT ") + "Answering";
                                break;
                            
                            case global::GET.STATUS:
                                picStatus = m_pic.status().ToString();
                                break;
                            
                            case global::GET.VOLTAGES:
                                picStatus = CStringConverter.ToReal(m_pic.Voltages);
                                break;
                            
                            case global::GET.TIMINGS:
                                picStatus = CStringConverter.ToDec(m_pic.Timings);
                                break;
                                
                        }
                        if (log)
                        {
                            m_sw.WriteLine(": " + picStatus);
                        }
                        else
                        {
                        }
                    break;
                    
                    case Node.TYPE.PIC_TIMINGS:
                        if (log)
                        {
                            m_sw.WriteLine(node);
                        }
                        else
                        {
                        }
                        m_pic.Timings = node.Timings;
                    break;
                    
                    case Node.TYPE.DISEQC_FRAME:
                        if (log)
                        {
                            m_sw.Write(node);
                        }
                        else
                        {
                        }
                        // A negative return counts as failure in the log. The notifier is passed
                        // only while logging, so onSend and onReceive add the raw traffic to the
                        // same line.
                        ret = m_diseqc.sendReceive(node.Filter, log ? this : null);
                        string status;
                        if (log)
                        {
                            if (ret < 0)
                            {
                                status = "[ERROR]";
                            }
                            else
                            {
                                status = "[OK]";
                            }
                            m_sw.WriteLine(status);
                        }
                        else
                        {
                        }
                    break;
                    
                    case Node.TYPE.CUSTOM_FRAME:
                        if (log)
                        {
                            m_sw.WriteLine(node);
                        }
                        else
                        {
                        }
                        // A new CFrame is built on every pass. After sendFrame, its Receive bytes
                        // are logged as hex when ret is not negative.
                        cusFrame = new CFrame("Custom Frame", node.Frame.toggle, node.Frame.data, node.Frame.count, false, false);
                        ret = m_pic.sendFrame(cusFrame);
                        string answer;
                        if (log)
                        {
                            if (ret < 0)
                            {
                                answer = "[ERROR]";
                            }
                            else
                            {
                                answer = "[OK] " + CStringConverter.ToHex(cusFrame.Receive);
                            }
                            m_sw.WriteLine(answer);
                        }
                        else
                        {
                        }
                    break;
                    
                    case Node.TYPE.SLEEP:
                        if (log)
                        {
                            m_sw.WriteLine(node);
                        }
                        else
                        {
                        }
                        // CCmdSleep rejects negative delays, so the cast to an unsigned value
                        // keeps the stored number.
                        Module1.Sleep((global::System.UInt32)(node.Delay));
                    break;
                    
                    // The body after the LOOP head runs count minus 1 times here, and once more
                    // when the outer loop goes on through node.Next. For a count of 3, it runs on
                    // loop 1 and 2 and then falls through, 3 times in all; a count of 0 or 1 gives
                    // a single pass.
                    case Node.TYPE.LOOP:
                        loop = 1;
                        while (loop < node.Count)
                        {
                            run(node.Next);
                            ++loop;
                        }
                    break;
                    
                    case Node.TYPE.SEQUENCE:
                        // Runs the LOOP head and its body. Afterwards the walk continues with the
                        // node that follows the SEQUENCE.
                        run(node.Sequence);
                    break;
                    
                    case Node.TYPE.LOG:
                        // Changes logging for all later nodes, including nodes after the enclosing
                        // repeat block.
                        m_log = node.Log;
                    break;
                        
                    default:
                    break;
                }
                node = node.Next;
            }
        }
    }



    /// <summary>
    /// One script command in a singly linked list. It holds one kind of payload at a time: each
    /// typed setter sets m_type, and each typed getter returns its default (INVALID, NOTHING, 0,
    /// false or null) unless m_type matches. Writing a second typed property changes the node's
    /// kind, and the last write wins.
    /// </summary>
    public class Node
    {
        public global::Node Next
        {
            get
            {
                global::Node ret = m_next;
                return ret;
            }
            set
            {
                m_next = value;
            }
        }

        public Node()
        {
            m_type = Node.TYPE.UNKNOWN;
            m_cfg = global::CFG.INVALID;
            m_filter = null;
            m_ms = 0;
            m_cnt = 0;
            m_seq = null;
            m_log = false;
            this.Next = null;
        }

        global::Node m_next;

        public enum TYPE
        {
            UNKNOWN = 0,
            PIC_CONFIG,
            PIC_GET,
            PIC_TIMINGS,
            DISEQC_FRAME,
            CUSTOM_FRAME,
            SLEEP,
            LOOP,
            SEQUENCE,
            LOG
        }

        /// <summary>
        /// Gives the text that run writes to the log for each node. Both PIC_CONFIG and PIC_GET
        /// nodes print with the "PROG" prefix.
        /// </summary>
        public override string ToString()
        {
            string str = null;
            str = null;
            string ret;
            Node.TYPE type = Type;
            switch (type)
            {
                case Node.TYPE.PIC_CONFIG:
                    str = "PROG " + ((global::CFG)m_cfg).ToString();
                break;
                
                case Node.TYPE.PIC_GET:
                    str = "PROG " + ((global::GET)m_get).ToString();
                break;
                
                case Node.TYPE.PIC_TIMINGS:
                    str = "Set Timings " + CStringConverter.ToDec(m_timings);
                break;
                
                case Node.TYPE.DISEQC_FRAME:
                    str = "Diseqc " + m_filter;
                break;
                
                case Node.TYPE.CUSTOM_FRAME:
                    str = m_frame.ToString();
                break;
                
                case Node.TYPE.SLEEP:
                    str = "Sleep  " + m_ms;
                break;
                
                case Node.TYPE.LOOP:
                    str = "Repeat " + m_cnt;
                break;
                
                case Node.TYPE.SEQUENCE:
                    str = "Sequence";
                break;
                
                case Node.TYPE.LOG:
                    string log;
                    if (m_log)
                    {
                        log = "Log on";
                    }
                    else
                    {
                        log = "Log off";
                    }
                    str = log;
                break;
                
                default:
                    str = "?";
                break;
            }
            ret = str;
            return ret;
        }

        /// <summary>
        /// Read-only, because only the typed setters change the kind.
        /// </summary>
        public global::Node.TYPE Type
        {
            get
            {
                global::Node.TYPE ret = m_type;
                return ret;
            }
        }

        global::Node.TYPE m_type;

        global::CFG m_cfg;

        public global::CFG PicConfig
        {
            get
            {
                global::CFG ret;
                if (m_type != Node.TYPE.PIC_CONFIG)
                {
                    ret =  global::CFG.INVALID;
                }
                else
                {
                    ret = m_cfg;
                }
                return ret;
            }
            set
            {
                m_type = Node.TYPE.PIC_CONFIG;
                m_cfg = value;
            }
        }

        global::GET m_get;

        public global::GET PicGet
        {
            get
            {
                global::GET ret;
                if (m_type != Node.TYPE.PIC_GET)
                {
                    ret =  global::GET.NOTHING;
                }
                else
                {
                    ret = m_get;
                }
                return ret;
            }
            set
            {
                m_type = Node.TYPE.PIC_GET;
                m_get = value;
            }
        }

        global::CFilter m_filter;

        public global::CFilter Filter
        {
            get
            {
                global::CFilter ret;
                if (m_type != Node.TYPE.DISEQC_FRAME)
                {
                    ret = null;
                }
                else
                {
                    ret = m_filter;
                }
                return ret;
            }
            set
            {
                m_type = Node.TYPE.DISEQC_FRAME;
                m_filter = value;
            }
        }

        int m_ms;

        public int Delay
        {
            get
            {
                int ret;
                if (m_type != Node.TYPE.SLEEP)
                {
                    ret = 0;
                }
                else
                {
                    ret = m_ms;
                }
                return ret;
            }
            set
            {
                m_type = Node.TYPE.SLEEP;
                m_ms = value;
            }
        }

        int m_cnt;

        /// <summary>
        /// Repeat count of a LOOP head. CScript.run treats the nodes after the head as the loop
        /// body.
        /// </summary>
        public int Count
        {
            get
            {
                int ret;
                if (m_type != Node.TYPE.LOOP)
                {
                    ret = 0;
                }
                else
                {
                    ret = m_cnt;
                }
                return ret;
            }
            set
            {
                m_type = Node.TYPE.LOOP;
                m_cnt = value;
            }
        }

        /// <summary>
        /// Raw frame request: the bytes to send, how many bytes to expect back, and the toggle flag
        /// passed to CFrame.
        /// </summary>
        public class CustomFrame
        {
            public CustomFrame()
            {
                data = null;
                count = 0;
                // Defaults to true, but CCmdFrame always overwrites it from the script or rejects
                // the line.
                toggle = true;
            }

            public override string ToString()
            {
                string ret = "Frame send(" + CStringConverter.ToHex(data) + "), receive(" + count + "), toggle(" + toggle + ")";
                return ret;
            }

            public global::System.Byte[] data;
            public int count;
            public bool toggle;
        }

        global::Node m_seq;

        /// <summary>
        /// Body of a repeat block. The node it points to is a LOOP head created by CScript.parse.
        /// </summary>
        public global::Node Sequence
        {
            get
            {
                global::Node ret;
                if (m_type != Node.TYPE.SEQUENCE)
                {
                    ret = null;
                }
                else
                {
                    ret = m_seq;
                }
                return ret;
            }
            set
            {
                m_type = Node.TYPE.SEQUENCE;
                m_seq = value;
            }
        }

        bool m_log;

        public bool Log
        {
            [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                bool ret;
                if (m_type != Node.TYPE.LOG)
                {
                    ret = false;
                }
                else
                {
                    ret = m_log;
                }
                return ret;
            }
            [param: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
            set
            {
                m_type = Node.TYPE.LOG;
                m_log = value;
            }
        }

        int[] m_timings;

        public int[] Timings
        {
            get
            {
                int[] ret;
                if (m_type != Node.TYPE.PIC_TIMINGS)
                {
                    ret = null;
                }
                else
                {
                    ret = m_timings;
                }
                return ret;
            }
            set
            {
                m_type = Node.TYPE.PIC_TIMINGS;
                m_timings = value;
            }
        }

        global::Node.CustomFrame m_frame;

        public global::Node.CustomFrame Frame
        {
            get
            {
                global::Node.CustomFrame ret;
                if (m_type != Node.TYPE.CUSTOM_FRAME)
                {
                    ret = null;
                }
                else
                {
                    ret = m_frame;
                }
                return ret;
            }
            set
            {
                m_type = Node.TYPE.CUSTOM_FRAME;
                m_frame = value;
            }
        }
    }

    /// <summary>
    /// Base for script command parsers. perform gets the whole split line, with the command word at
    /// index 0, and returns a new Node or null to reject it. The static parse helpers return 0 on
    /// success and -1 when the index is past the end or the word is not valid.
    /// </summary>
    public abstract class ICmdHandle
    {
        public abstract global::Node perform(string[] param);

        /// <summary>
        /// Accepts only the exact lowercase words on, true, yes, off, false and no. On failure the
        /// value is left as it was.
        /// </summary>
        public static int parse(string[] param, int index, ref bool value)
        {
            int ret;
            if (param.Length < index + 1)
            {
                ret = -1;
            }
            else
            {
                if (param[index] == "on" || param[index] == "true" || param[index] == "yes")
                {
                    value = true;
                }
                else
                    if (param[index] == "off" || param[index] == "false" || param[index] == "no")
                {
                    value = false;
                }
                else
                {
                    ret = -1;
                    return ret;
                }
                ret = 0;
            }
            return ret;
        }


        public static int parse(string[] param, int index, ref int value)
        {
            int ret;
            if (param.Length < index + 1)
            {
                ret = -1;
            }
            else
            {
                // NumberStyles.Integer allows surrounding white space and a leading sign, and the
                // null provider means the current culture is used. On failure, TryParse sets value
                // to 0.
                if (!global::System.Int32.TryParse(param[index], global::System.Globalization.NumberStyles.Integer, null, out value))
                {
                    ret = -1;
                }
                else
                {
                    ret = 0;
                }
            }
            return ret;
        }
    }

    /// <summary>
    /// Builds a LOG node from "log on" or "log off", or any of the other accepted yes/no words.
    /// </summary>
    public class CCmdLog : global::ICmdHandle
    {
        public override global::Node perform(string[] param)
        {
            global::Node ret = null;
            ret = new global::Node();
            // A fresh node is not yet a LOG node, so this starts at false; it is only a starting
            // value for the ref call.
            bool val = ret.Log;
            if (parse(param, 1, ref val) < 0)
            {
                ret = null;
                return ret;
            }
            ret.Log = val;
            return ret;
        }
    }

    /// <summary>
    /// Builds a DISEQC_FRAME node. The words from index 1 on become a byte pattern, and
    /// CDiSEqC.probe turns that pattern into a filter; a null from either step rejects the line.
    /// </summary>
    public class CCmdDiseqc : global::ICmdHandle
    {
        public override global::Node perform(string[] param)
        {
            global::Node ret, result;
            global::System.Byte[] pattern = null;
            ret = null;
            pattern = global::CDiseqcFile.parse(param, 1);
            if (pattern == null)
            {
                result = null;
            }
            else
            {
                ret = new global::Node();
                // The setter marks the node as DISEQC_FRAME even for a null filter. The getter
                // then returns null, so the line is rejected.
                ret.Filter = global::CDiSEqC.probe(pattern);
                if (ret.Filter == null)
                {
                    result = null;
                }
                else
                {
                    result = ret;
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Builds a CUSTOM_FRAME node from "frame &lt;toggle&gt; &lt;receive count&gt;
    /// &lt;bytes...&gt;". The bytes are parsed from index 3 on, and a failure in any of the three
    /// parts rejects the line.
    /// </summary>
    public class CCmdFrame : global::ICmdHandle
    {
        public override global::Node perform(string[] param)
        {
            global::Node ret = null;
            ret = new global::Node();
            ret.Frame = new global::Node.CustomFrame();
            // Frame returns the stored CustomFrame object, so the ref reaches that object's field
            // and parse writes into it directly.
            if (parse(param, 1, ref ret.Frame.toggle) < 0)
            {
                ret = null;
                return ret;
            }
            if (parse(param, 2, ref ret.Frame.count) < 0)
            {
                ret = null;
                return ret;
            }
            ret.Frame.data = global::CDiseqcFile.parse(param, 3);
            if (ret.Frame.data == null)
            {
                ret = null;
                return ret;
            }
            return ret;
        }
    }

    /// <summary>
    /// Builds a SLEEP node whose delay is the script number times the multiplier given at
    /// construction.
    /// </summary>
    public class CCmdSleep : global::ICmdHandle
    {
        public CCmdSleep(int multi)
        {
            m_multi = multi;
        }

        public override global::Node perform(string[] param)
        {
            global::Node ret = null;
            ret = new global::Node();
            int delay = ret.Delay;
            // Negative numbers are rejected, and so is a number that cannot be parsed.
            if (parse(param, 1, ref delay) < 0 || delay < 0)
            {
                ret = null;
                return ret;
            }
            ret.Delay = delay * m_multi;
            return ret;
        }
        
        int m_multi;
    }

    /// <summary>
    /// Parses "pic" lines into a status query, a configuration switch, or a set of timing values,
    /// using lookup tables built here.
    /// </summary>
    public class CCmdPic : global::ICmdHandle
    {
        public CCmdPic()
        {
            global::CCmdPic.CfgArgument[] cfg = null;
            global::CCmdPic.GetArgument[] get = null;
            cfg = new global::CCmdPic.CfgArgument[9];
            // Each entry matches a parameter word and a value word exactly, for example "pic
            // voltage 13" or "pic 22kHz off".
            cfg[0] = new global::CCmdPic.CfgArgument("voltage", "0", global::CFG.CFG_SET_0V);
            cfg[1] = new global::CCmdPic.CfgArgument("voltage", "13", global::CFG.CFG_SET_13V);
            cfg[2] = new global::CCmdPic.CfgArgument("voltage", "18", global::CFG.CFG_SET_18V);
            cfg[3] = new global::CCmdPic.CfgArgument("22kHz", "on", global::CFG.CFG_SET_22kHz_ON);
            cfg[4] = new global::CCmdPic.CfgArgument("22kHz", "off", global::CFG.CFG_SET_22kHz_OFF);
            cfg[5] = new global::CCmdPic.CfgArgument("LNB_loop", "on", global::CFG.CFG_SET_LNB_LOOP_ON);
            cfg[6] = new global::CCmdPic.CfgArgument("LNB_loop", "off", global::CFG.CFG_SET_LNB_LOOP_OFF);
            cfg[7] = new global::CCmdPic.CfgArgument("eeprom", "i2c", global::CFG.CFG_SET_SRC_EEPROM_I2C);
            cfg[8] = new global::CCmdPic.CfgArgument("eeprom", "emulated", global::CFG.CFG_SET_SRC_EEPROM_EMULATED);
            m_cfg = cfg;
            get = new global::CCmdPic.GetArgument[5];
            // One-word queries, for example "pic ping".
            get[0] = new global::CCmdPic.GetArgument("firmware", global::GET.FIRMWARE);
            get[1] = new global::CCmdPic.GetArgument("ping", global::GET.PING);
            get[2] = new global::CCmdPic.GetArgument("status", global::GET.STATUS);
            get[3] = new global::CCmdPic.GetArgument("voltages", global::GET.VOLTAGES);
            get[4] = new global::CCmdPic.GetArgument("timings", global::GET.TIMINGS);
            m_get = get;
        }
        
        /// <summary>
        /// Chooses the form by word count: 2 words for a query, 3 for a configuration pair, and 7
        /// for "pic timings" followed by five numbers. A 2- or 3-word line that matches nothing
        /// falls through to the timings check, which then rejects it. "pic timings" alone is the
        /// TIMINGS query, not the setter.
        /// </summary>
        public override global::Node perform(string[] param)
        {
            global::Node ret, result;
            ret = null;
            int getIndex;
            int cfgIndex;
            if (param.Length == 2)
            {
                for (getIndex = 0; getIndex < m_get.Length; ++getIndex)
                {
                    if (param[1] == m_get[getIndex].param)
                    {
                        ret = new global::Node();
                        ret.PicGet = m_get[getIndex].get;
                        result = ret;
                        return result;
                    }
                    else
                    {
                        continue;
                    }
                }
            }
            else
            {
            }
            if (param.Length == 3)
            {
                for (cfgIndex = 0; cfgIndex < m_cfg.Length; ++cfgIndex)
                {
                    if (param[1] == m_cfg[cfgIndex].param && param[2] == m_cfg[cfgIndex].value)
                    {
                        ret = new global::Node();
                        ret.PicConfig = m_cfg[cfgIndex].cfg;
                        result = ret;
                        return result;
                    }
                    else
                    {
                        continue;
                    }
                }
            }
            else
            {
            }
            global::System.Int32[] timings = null;
            int i;
            if (param.Length != 7 || param[1] != "timings")
            {
                result = null;
                return result;
            }
            // The five values come from words 2 to 6 of the line, in order.
            timings = new global::System.Int32[5];
            for (i = 0; i < timings.Length; ++i)
            {
                // The fourth value (i == 3) may take 0 to 65535, and the others 0 to 255. A
                // negative number sets high bits, so it is rejected too. For example, 300 fails in
                // slot 0 but passes in slot 3. A value that is no number is rejected.
                if (global::ICmdHandle.parse(param, i + 2, ref timings[i]) < 0 || (timings[i] & (i != 3 ? -256 : -65536)) != 0)
                {
                    result = null;
                    return result;
                }
                else
                {
                    continue;
                }
            }
            ret = new global::Node();
            ret.Timings = timings;
            result = ret;
            return result;
        }
        
        global::CCmdPic.CfgArgument[] m_cfg;
        global::CCmdPic.GetArgument[] m_get;

        /// <summary>
        /// Table entry: a parameter word, a value word, and the CFG command they select.
        /// </summary>
        public class CfgArgument
        {
            public CfgArgument(string _param, string _value, global::CFG _cfg)
            {
                param = _param;
                value = _value;
                cfg = _cfg;
            }
            
            public string param;
            public string value;
            public global::CFG cfg;
        }
        
        /// <summary>
        /// Table entry: a query word and the GET request it selects.
        /// </summary>
        public class GetArgument
        {
            public GetArgument(string _param, global::GET _get)
            {
                param = _param;
                get = _get;
            }
            
            public string param;
            public global::GET get;
        }
    }

    public enum BAND
    {
        LOW = 0,
        HIGH
    }

    /// <summary>
    /// INVALID is 0, so it is also the default value of a CFG field; run does not send a node
    /// holding it.
    /// </summary>
    public enum CFG
    {
        INVALID = 0,
        CFG_SET_0V,
        CFG_SET_13V,
        CFG_SET_18V,
        CFG_SET_22kHz_ON,
        CFG_SET_22kHz_OFF,
        CFG_SET_LNB_LOOP_ON,
        CFG_SET_LNB_LOOP_OFF,
        CFG_SET_SRC_EEPROM_I2C,
        CFG_SET_SRC_EEPROM_EMULATED
    }

    /// <summary>
    /// Stored as a byte, so each value fits in one byte.
    /// </summary>
    public enum CMD : byte
    {
        CMD_DISEQC_1_x = 0x33,
        CMD_DISEQC_2_0 = 0x34,
        CMD_DISEQC_1_x_NO_TOGGLING = 0x35,
        CMD_DISEQC_2_0_NO_TOGGLING = 0x36,
        CMD_DISEQC_BURST = 0x37,
        CMD_DISEQC_BURST_NC = 0x38
    }

    public enum COMPRESSION
    {
        NONE = 0,
        RLE = 1
    }

    public enum DEVICE
    {
        MAXLINEAR = 0,
        ENTROPIC,
        BROADCOM
    }

    public enum EEPROM
    {
        EEPROM_I2C = 0,
        EEPROM_EMULATED = 1,
        EEPROM_PIC = 2,
        EEPROM_EXTERNAL = 3
    }

    public enum FAMILY
    {
        LNB = 0,
        SWITCH
    }

    /// <summary>
    /// Apart from NOTHING, each value is a separate single bit, 1, 2, 4, 8 and 16.
    /// </summary>
    public enum GET
    {
        NOTHING = 0,
        FIRMWARE = 0x0001 << 0,
        PING = 0x0001 << 1,
        STATUS = 0x0001 << 2,
        VOLTAGES = 0x0001 << 3,
        TIMINGS = 0x0001 << 4
    }

    public interface ICtxMenu
    {
        // Handle DEVICE context menu
        void copy(object sender);
    }

    /** This interface is used for stream-like information containers */
    public interface IFile
    {
        /** Get read index */
        int Position { get; }

        /** Get number of readable bytes */
        int Length { get; }

        /** Read the whole information content */
        global::System.Byte[] read();

        /** Read a line of the information content */
        global::System.Byte[] readLine();

        /** Close the stream-like information container */
        void close();
    }

    /** This interface is used by the menu for opening files */
    public interface IMenuCb
    {
        void load_from_file(string filename);
    }

    /** This interface is used by the script notification */
    public interface INotify
    {
        /** This method is called when the programmer sends data to the device. */
        void onSend(global::System.Byte[] data);

        /** This method is called when the programmer receive data from the device. */
        void onReceive(global::System.Byte[] data, int size);
    }

    /** This interface is used by the displayed form to collect internal data we need
     *  when updating the device. */
    public interface IProperties
    {
        /** List all devices available */
        global::CDevice[] DevList { get; }

        /** Get the current type of used device */
        global::CDef Define { get; }

        /** Get / set the currently used "device" */
        global::CDevice Device { get; set; }

        /** Get / set the current active view (START, CONFIG, DIAGNOSTIC...) */
        global::VIEW View { get; set; }

        /** Issue a request */
        global::CRequest Request { set; }

        /** Get / set the device file (file to burn to the device) */
        global::CPopUp.File File { get; set; }

        /** Define if console mode is activated or not */
        bool Console { [param: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] set; }

        /** Get the dll path */
        string Dll { get; }

        /** Get the firmware path */
        string Firmware { get; }

        global::System.Windows.Forms.Form ProgWnd { get; }

        global::System.Windows.Forms.Form FrameGen { get; }
    }

    /** This interface is used by TabGroupList to update the TabGroup */
    public interface ITabGrpCb
    {
        void updateMapping();
    }

    /** This interface is used by the user band cmd class */
    public interface IUbCmdCb
    {
        // get / set the current device type
        CDef Define { get; set; }

        // called when the user band status has been read
        void onReadUserBandStatus();

        // called when the user band request is completed
        void onUserBandRequest(global::UserBandRequest[] req);

        void onReset();
    }

    public delegate void Notification(global::CNotifyMsg msg);

    public enum POLARIZATION
    {
        VERTICAL = 0,
        HORIZONTAL
    }

    enum POPUP_MSG
    {
        PROGRAMMER_NOT_FOUND = 0,
        PROGRAMMER_FOUND,
        PROGRAMMER_NOT_POWERED,
        DEVICE_NOT_FOUND,
        DEVICE_FOUND
    }

    enum POPUP_TYPE
    {
        INFO = 0,
        WARN
    }

    public enum POSITION
    {
        A = 0,
        B,
        C,
        D
    }

    enum TARGET
    {
        DEVICE = 0,
        PROGRAMMER
    }

    public enum VERSION
    {
        DEV_FIRMWARE = 0,
        DEV_CONFIG
    }

    public enum VIEW
    {
        START = 0,
        DEVICE_IDENTIFY,
        DEVICE_SELECTION,
        DEVICE_CONFIG,
        DEVICE_STATUS,
        UB_COMMAND,
        DEVICE_RESTORE, 
        DEVICE_UPDATE
    }
#pragma warning restore 108
#pragma warning restore 114
