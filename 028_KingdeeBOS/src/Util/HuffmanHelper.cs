/*
 * Compresses a string with a Huffman code built from that string's own character counts. The
 * resulting bits are packed seven per byte, so every byte is at most 127 and survives the
 * Encoding.ASCII round trip. HuffmanEncode counts characters, builds the tree by repeatedly
 * merging the two lightest nodes, and walks the tree to fill the two static code tables. It then
 * joins the codes and packs them behind a header byte. HuffmanDecode unpacks the bits and matches
 * them against the static decode table. It can only decode the output of the most recent
 * HuffmanEncode call in the process, because each encode clears and refills both tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Kingdee.BOS.Util
{
    public class HuffmanHelper
    {
        /// <summary>
        /// Character-to-code table shared by every call; HuffmanEncode clears and rebuilds it each
        /// time.
        /// </summary>
        private static Dictionary<char, string> CodeHashtable = new Dictionary<char, string>();
        /// <summary>
        /// Reverse table that HuffmanDecode reads exactly as the last encode left it, so encoding
        /// another string in between replaces the codes an earlier result needs.
        /// </summary>
        private static Dictionary<string, char> DeCodeHashtable = new Dictionary<string, char>();

        public static string HuffmanEncode(string s)
        {
            //1. 构建哈夫曼树
            Dictionary<char, int> lst = BuildFrequenceTable(s);
            HuffmanNode huffman = CreateHuffmanTree(lst);
            //2. 前序编码为并遍历树生成编码Hash表
            CodeHashtable.Clear();
            DeCodeHashtable.Clear();
            // Starts the walk at the root with an empty prefix; the tables are cleared first so
            // the ContainsKey guards in the walk do not keep codes from an earlier string.
            CreateHashTable_PreOrder_Visit(huffman, "");
            //3. 使用生成的Hash表进行编码
            string sCode = "";
            foreach (char c in s)
            {
                sCode += CodeHashtable[c];
            }
            // One byte per started group of 7 bits, plus one header byte; for example a 10-bit
            // code gives 10 / 7 = 1.43, ceiling 2, so h gets 3 bytes.
            decimal bytecnt = sCode.Length / 7M;
            int remain = int.Parse(Math.Ceiling(bytecnt).ToString()) + 1;
            byte[] h = new byte[remain];
            // Header value; it stays 0 when the bit count is a multiple of 7, meaning the last
            // byte holds a full group.
            byte index = 0;
            int j = 1;
            for (int i = 0; i < sCode.Length; i += 7)
            {
                // A short final group is stored as a right-aligned number, and the header gets one
                // low 1 bit per real bit; for example leftover "101" stores 5 and the header
                // becomes "0000111", i.e. 7.
                if (sCode.Length - i < 7)
                {
                    h[j] = Convert.ToByte(sCode.Substring(i), 2);
                    string remainStr = new string('1', sCode.Substring(i).Length);
                    remainStr = remainStr.PadLeft(7, '0');
                    index = Convert.ToByte(remainStr, 2);
                }
                else
                {
                    h[j] = Convert.ToByte(sCode.Substring(i, 7), 2);
                }
                j++;
            }
            h[0] = index;
            // No group exceeds 7 bits, so every byte, the header included, is at most 127 and maps
            // to exactly one ASCII char without loss.
            string str = Encoding.ASCII.GetString(h);
            return str;
        }

        public static string HuffmanDecode(string s)
        {
            // Byte 0 is the header; every later byte is expanded back to a 7-bit group,
            // left-padded with zeros.
            byte[] b = Encoding.ASCII.GetBytes(s);
            string sbit = "";
            for (int i = 1; i < b.Length; i++)
            {
                sbit += Convert.ToString(b[i], 2).PadLeft(7, '0');
            }
            string sIndex = Convert.ToString(b[0], 2).PadLeft(7, '0');
            string remainStr = "";
            char c;
            if (b[0] == 0)
            {
                remainStr = "";
            }
            else
            {
                // A nonzero header means the last group is short, so its expansion starts with
                // padding zeros. One padding bit is dropped for each leading '0' in the header;
                // for example header "0000111" drops 4 bits and keeps the 3 real ones.
                remainStr = sbit.Substring(sbit.Length - 7);
                foreach (char i in sIndex)
                {
                    if ((c = i) != '0') break;
                    remainStr = remainStr.Remove(0, 1);
                }
                sbit = sbit.Substring(0, sbit.Length - 7) + remainStr;
            }
            string sFindKey = "", decodeStr = "";
            // Matching bit by bit works because Huffman codes are prefix-free: the collected bits
            // equal a code only at a character boundary. Trailing bits that match no code are
            // dropped without notice.
            foreach (char i in sbit)
            {
                sFindKey = sFindKey + i;
                if (DeCodeHashtable.ContainsKey(sFindKey))
                {
                    decodeStr = decodeStr + DeCodeHashtable[sFindKey];
                    sFindKey = "";
                }
            }
            return decodeStr;
        }

        /// <summary>
        /// 构建哈夫曼树:
        /// 1)对给出的字符串类型的数据进行统计,求出他们的权值，形成节点，放入集合List中：如A 出现8次，就是A的权值
        /// 2) 每一次从List<Node> 中取出权值最小的两个元素，形成这两个元素的父节点，父节点的权值是子节点的权值的和
        /// 3) 删除这个权值最小的两个节点，将他们的父节点加入到集合中
        /// 4) 重复步骤2和步骤3，每次集合中的元素-1，直到集合中只剩下一个元素，这个元素就是根节点
        /// 5)构建好了根节点后，根据左小右大的原则进行构建哈夫曼树。
        /// </summary>
        /// <param name="s">要构建哈夫曼树的字符串</param>
        private static Dictionary<char, int> BuildFrequenceTable(string s)
        {
            // Counts each distinct char; an empty string yields an empty table.
            Dictionary<char, int> fretable = new Dictionary<char, int>();
            foreach (char c in s)
            {
                if (fretable.ContainsKey(c))
                {
                    fretable[c]++;
                }
                else
                {
                    fretable.Add(c, 1);
                }
            }
            return fretable;
        }

        private static HuffmanNode CreateHuffmanTree(Dictionary<char, int> h)
        {
            int n = h.Count;
            List<HuffmanNode> nodes = new List<HuffmanNode>();
            foreach (KeyValuePair<char, int> item in h)
            {
                nodes.Add(new HuffmanNode(item.Key, item.Value));
            }

            // The loop body never runs when h has fewer than two entries, so an empty string or a
            // string of one repeated character returns null.
            HuffmanNode root = null;
            // Each pass removes two nodes and appends one parent, shrinking the list by one until
            // only the root remains.
            while (nodes.Count >= 2)
            {
                HuffmanNode first, second;
                //每次取出权值最小的两个节点
                nodes = GetTwoMin(nodes, out first, out second);
                //构建一个新的节点
                root = new HuffmanNode('\0', first.NodeValue + second.NodeValue);
                //给新节点指定左孩子和右孩子
                root.LeftChild = first;
                root.RightChild = second;
                //将新的节点插入到集合中
                nodes.Add(root);

            }
            //只剩下一个节点，就是哈夫曼树的root节点
            return root;
        }

        /// <summary>
        /// 从nodes所有的节点中找到权值最小的两个节点，传出到nodea和nodeb中
        /// 1)先找到集合nodes中权值最小的一个对象，放到nodea中
        ///   1.1)使用linq求出集合中所有对象的权值最小值
        ///   1.2)通过权值最小值获取对应权值的节点,放到node1中
        /// 2)将node1从原来的集合中删除，再找第2个权最小的对象,方法同1
        /// 3)将node2从原来的集合中删除
        /// </summary>
        /// <param name="lst"></param>
        /// <param name="nodea"></param>
        /// <param name="nodeb"></param>
        /// <returns></returns>
        private static List<HuffmanNode> GetTwoMin(List<HuffmanNode> lst, out HuffmanNode nodea, out HuffmanNode nodeb)
        {

            // OrderBy is a stable sort, so among nodes of equal weight the one earlier in the list
            // is taken first. Parents appended at the end therefore lose ties to older nodes, and
            // this fixes the shape of the tree and its codes.
            int minValue = lst.Min(m => m.NodeValue);
            //1.2集合的排序，升序排序
            nodea = lst.OrderBy(m => m.NodeValue).First();
            //1.3)从原来的集合中将当前最小值的节点删除
            lst.Remove(nodea);
            //2)
            nodeb = lst.OrderBy(m => m.NodeValue).First();
            // Returns the same list instance, now two nodes shorter; the caller reassigns it and
            // appends the new parent.
            lst.Remove(nodeb);
            return lst;
        }
        /// <summary>
        /// 编码实现思路：
        /// 编码：
        /// 1)哈夫曼树生成完毕
        /// 2)前序遍历对哈夫曼树进行编码,把左孩子编码为0，右孩子编码为1
        ///   编码的过程中，先把当前遍历到的节点进行拼接，拼接完毕之后，再遍历这个节点的左右子树。
        ///2.1)如果节点是叶子节点（左右孩子都为空）则放入Dictionary<char,string>中，key就是当前节点，value就是对应的编码。比如<A, 110>
        ///       这个例子中当前节点是一个字母时：要进Hash表
        ///2.2)如果当前节点有左节点，拼接字符0
        ///       这个例子中当前节点是一个内部节点：['\0'(空字符）,14]           要编码将空字符和14进行拼接（后续字母就休想登陆HashTable了）
        ///2.3)如果当前节点有右节点，拼接字符1
        /// 遍历是从上到下的过程，不断向下拼接，拼接的过程中会出现重复。
        /// 3)遍历每一个字符串进行编码，每次编码从哈希表中获取对应字母的编码即可（这个编码每次只需要截取7位）放在一个字节数组中
        /// 4)编码完毕之后会有剩余的比特位，剩余的位数放在头部（使用1字节进行演示）再将头部字 节和 编码后的字节数组拼接到一起。
        ///解码实现思路:（没有必要看）
        ///解码：
        ///1)将压缩数据按照要求拆分为前1个字节和剩余字节数组
        ///2)首先获取第1个字节对应的字符串 00000 010
        ///3)遍历剩余字节数组，将之前存在哈希表中的编码拼接为字符串。并且进行截取，截取后几位。把前面的去掉（这部分用来还原成原数据）
        ///4)使用哈希表进行解码
        ///      4.1)string s=""; s=s+当前字母;    当s在哈希表中找到了。s=""         这种情况也能把尾部判别出来
        ///
        /// </summary>
        /// <param name="node"></param>
        /// <param name="s"></param>
        private static void CreateHashTable_PreOrder_Visit(HuffmanNode node, string s)
        {
            // Only nodes without children count as leaves; internal nodes carry '\0' and never
            // enter the tables. The prefix s holds one '0' per left step and one '1' per right
            // step from the root.
            if (node.LeftChild == null && node.RightChild == null)
            {
                if (!CodeHashtable.ContainsKey(node.CharValue))
                {
                    CodeHashtable.Add(node.CharValue, s);
                }
                if (!DeCodeHashtable.ContainsKey(s))
                {
                    DeCodeHashtable.Add(s, node.CharValue);
                }
            }
            if (node.HasLeftChild)
            {
                CreateHashTable_PreOrder_Visit(node.LeftChild, s + "0");
            }
            if (node.HasRightChild)
            {
                CreateHashTable_PreOrder_Visit(node.RightChild, s + "1");
            }
        }
    }

    public class HuffmanNode
    {
        /// <summary>
        /// Weight: the occurrence count for a leaf, and the sum of both children's weights for an
        /// internal node.
        /// </summary>
        public int NodeValue;
        public char CharValue;
        public HuffmanNode LeftChild;
        public HuffmanNode RightChild;
        public bool HasLeftChild
        {
            get
            {
                return this.LeftChild != null;
            }
        }
        public bool HasRightChild
        {
            get
            {
                return this.RightChild != null;
            }
        }

        public HuffmanNode()
        {

        }

        public HuffmanNode(char c, int value)
        {
            this.CharValue = c;
            this.NodeValue = value;
        }
    }
}
