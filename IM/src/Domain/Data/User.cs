/*
 * The signed-in chat user: the name the chat server knows, the contacts it lists, and what the
 * main application says of the user.
 */
using System.Collections.Generic;

namespace QUAREVIA.IM.Domain.Data {
    public enum UserRole {
        User,
        LiveChatRep,
        ApiAdmin,
        Admin
    }

    public class User {
        public User(string name, IList<string> buddies) {
            Name = name;
            Buddies = buddies;
        }

        public string Name { get; private set; }

        public IList<string> Buddies { get; private set; }

        public uint SystemId { get; set; }

        public string CustomerName { get; set; }

        public string Version { get; set; }
    }
}
