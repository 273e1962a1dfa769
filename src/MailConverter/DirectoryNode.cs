/*
 * Pairs one CompoundFileEntry with its index and with parent, left and right links so nodes can
 * form a binary tree, and ToString shows the entry.
 */
namespace MailConverter
{
    internal class DirectoryNode
    {
        public int Index;
        public DirectoryNode Parent;
        public DirectoryNode Left;
        public DirectoryNode Right;
        public CompoundFileEntry Entry;

        public DirectoryNode(CompoundFileEntry entry, int index)
        {
            Index = index;
            Entry = entry;
        }

        public override string ToString()
        {
            return Entry.ToString();
        }
    }
}
