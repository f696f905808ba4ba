-- Stand-in for the host program's database (T-SQL): the host's tables that MediaPlanner reads,
-- seeded plainly: the host's current user (id 1) in the sales group, one network with a
-- schedule, a weekly grid of clocks with commercial blocks, and a few media items.
CREATE TABLE NETWORKS (id int IDENTITY(1,1) PRIMARY KEY, name nvarchar(255) NOT NULL)
CREATE TABLE schedules (id int IDENTITY(1,1) PRIMARY KEY, name nvarchar(255) NOT NULL, path nvarchar(1024) NOT NULL, user_name nvarchar(255) NULL, disabled int NULL, network_id int NOT NULL)
CREATE TABLE users (id int IDENTITY(1,1) PRIMARY KEY, login nvarchar(255) NOT NULL, fullname nvarchar(255) NOT NULL, description nvarchar(1024) NULL)
CREATE TABLE groups (id int IDENTITY(1,1) PRIMARY KEY, str_id nvarchar(50) NULL, name nvarchar(255) NOT NULL)
CREATE TABLE user_group (user_id int NOT NULL, group_id int NOT NULL)
CREATE TABLE ph (
    id int IDENTITY(1,1) PRIMARY KEY,
    Name nvarchar(255) NOT NULL,
    Deleted int NOT NULL DEFAULT 0,
    FileName nvarchar(1024) NOT NULL,
    Duration int NOT NULL,
    SmplSize int NOT NULL DEFAULT 16,
    Freq int NOT NULL DEFAULT 44100,
    Ph_Start int NOT NULL DEFAULT 0,
    Ph_Stop int NOT NULL DEFAULT 0,
    StartThis int NOT NULL DEFAULT 0,
    StartNext int NOT NULL DEFAULT 0,
    DDB_ID int NOT NULL DEFAULT 0,
    ID_Number nvarchar(50) NULL
)
CREATE TABLE ATTRIBS (id int IDENTITY(1,1) PRIMARY KEY, Name nvarchar(255) NOT NULL, Type int NOT NULL, NICK nvarchar(50) NULL)
CREATE TABLE ATTRIB_VALS (id int IDENTITY(1,1) PRIMARY KEY, Name nvarchar(255) NOT NULL, attr_id int NOT NULL)
CREATE TABLE PH_TO_ATTRVALS (ph_id int NOT NULL, attrval_id int NOT NULL)
CREATE TABLE grids (id int IDENTITY(1,1) PRIMARY KEY, bdate datetime NOT NULL, network_id int NOT NULL)
CREATE TABLE grid_days (id int IDENTITY(1,1) PRIMARY KEY, grid_id int NOT NULL, week_day int NULL, month_num int NULL, month_day int NULL, week int NULL)
CREATE TABLE grid_clocks (id int IDENTITY(1,1) PRIMARY KEY, name nvarchar(255) NOT NULL)
CREATE TABLE grid_clock_pos (id int IDENTITY(1,1) PRIMARY KEY, clock_id int NOT NULL, day_id int NOT NULL, hour_num int NOT NULL)
CREATE TABLE play_blocks (id int IDENTITY(1,1) PRIMARY KEY, dur int NOT NULL, b_time int NOT NULL, type int NOT NULL, name nvarchar(255) NOT NULL, runtime_ms int NULL)
CREATE TABLE grid_blocks (id int IDENTITY(1,1) PRIMARY KEY, play_block_id int NOT NULL, clock_id int NOT NULL)
CREATE TABLE components (name nvarchar(100) NOT NULL, veri int NOT NULL)
CREATE TABLE locked_objects (obj_name nvarchar(255) NOT NULL, owner_name nvarchar(255) NULL, last_update datetime NOT NULL)
GO
INSERT INTO NETWORKS (name) VALUES ('Radio One')
INSERT INTO schedules (name, path, user_name, disabled, network_id) VALUES ('Radio One air', '{ROOT}\Schedules\RadioOne', NULL, 0, 1)
INSERT INTO users (login, fullname, description) VALUES ('operator', 'Operator', 'the host''s current user')
INSERT INTO groups (str_id, name) VALUES ('saleman', 'Sales'), ('chifman', 'Sales chiefs'), ('trafman', 'Traffic')
INSERT INTO user_group (user_id, group_id) VALUES (1, 1)
-- Each item's stop mark, in samples at the default 44100 Hz, spans its Duration (ms).
INSERT INTO ph (Name, FileName, Duration, Ph_Stop, ID_Number) VALUES
    ('Bakery spot', 'media\bakery.wav', 30000, 1323000, 'A-001'),
    ('Car dealer spot', 'media\cars.wav', 20000, 882000, 'A-002'),
    ('Station jingle', 'media\jingle.wav', 5000, 220500, NULL)
INSERT INTO ATTRIBS (Name, Type, NICK) VALUES ('Category', 1, 'CATEGORY'), ('Artist', 1, 'ARTIST')
INSERT INTO ATTRIB_VALS (Name, attr_id) VALUES ('Food', 1), ('Cars', 1)
INSERT INTO PH_TO_ATTRVALS (ph_id, attrval_id) VALUES (1, 1), (2, 2)
-- One weekly grid: each day of the week puts the day clock on hours 6-22 and the night clock on
-- the others; each clock has commercial blocks (type 1) at given offsets in ms.
INSERT INTO grids (bdate, network_id) VALUES ('2020-01-01 00:00:00.000', 1)
INSERT INTO grid_clocks (name) VALUES ('Day clock'), ('Night clock')
INSERT INTO play_blocks (dur, b_time, type, name, runtime_ms) VALUES
    (120000, 900000, 1, 'Commercial :15', NULL),
    (180000, 2700000, 1, 'Commercial :45', NULL),
    (60000, 1800000, 1, 'Commercial :30', NULL)
INSERT INTO grid_blocks (play_block_id, clock_id) VALUES (1, 1), (2, 1), (3, 2)
DECLARE @day int, @hour int
SET @day = 1
WHILE @day <= 7
BEGIN
    INSERT INTO grid_days (grid_id, week_day, month_num, month_day, week) VALUES (1, @day, NULL, NULL, NULL)
    SET @hour = 0
    WHILE @hour < 24
    BEGIN
        INSERT INTO grid_clock_pos (clock_id, day_id, hour_num) VALUES (CASE WHEN @hour BETWEEN 6 AND 22 THEN 1 ELSE 2 END, IDENT_CURRENT('grid_days'), @hour)
        SET @hour = @hour + 1
    END
    SET @day = @day + 1
END
