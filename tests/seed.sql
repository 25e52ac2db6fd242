-- 测试与试用数据
INSERT INTO HIS_Item (ItemType, itemCode, itemDesc) VALUES (1,'Y001','阿莫西林胶囊0.25g'),(1,'Y002','布洛芬缓释胶囊0.3g'),(1,'Y003','维生素C片'),(1,'Y004','板蓝根颗粒10g'),(2,'N001','普通门诊诊查费');
INSERT INTO HIS_InsuMapping (ItemType, HisCode, InsuCode, InsuName) VALUES (1,'Y001','XA01AAA001A001010100001','阿莫西林胶囊'),(1,'Y002','XA01AAA002A001010100002','布洛芬缓释胶囊'),(1,'Y003','XA99ZZZ999A009999999999','维生素C片');
